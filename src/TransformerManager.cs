/*
 * Hosts a list of transformer assets and the coroutines they start. On Awake it initializes each
 * one with itself as owner, and it plays or stops them either all together or by stateName.
 * Transformers chain to one another by calling PlayTransform with their nextState.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TransformerManager : MonoBehaviour {

    [SerializeField]
    public List<BaseTransformer> transformers;

    void Awake() {
        // Init runs in list order, so transformers with playOnAwake start during this loop.
        foreach (var trans in transformers)
            trans.Init(this);
    }

    public void PlayAll() {
        foreach (var trans in transformers)
            trans.Play();
    }

    public void StopAll() {
        foreach (var trans in transformers)
            trans.Stop();
    }

    public void PlayTransform(string stateName) {
        foreach (var trans in transformers) {
            // Every transformer sharing the name is played, so several can run together as one
            // state.
            if (trans.stateName == stateName)
                PlayTransform(trans);
        }
    }

    public void PlayTransform(BaseTransformer transformer) {
        transformer.Play();
    }

    public void StopTransform(string stateName) {
        foreach (var trans in transformers) {
            if (trans.stateName == stateName)
                StopTransform(trans);
        }
    }

    public void StopTransform(BaseTransformer transformer) {
        transformer.Stop();
    }

    public BaseTransformer GetTransformer(string name) {
        foreach (var transformer in transformers) {
            // Returns only the first transformer with that name, or null if none match.
            // GetTransformerAll collects all of them.
            if (transformer.stateName == name)
                return transformer;
        }
        return null;
    }

    public List<BaseTransformer> GetTransformerAll(string name) {
        List<BaseTransformer> result = new List<BaseTransformer>();
        foreach (var transformer in transformers) {
            if (transformer.stateName == name)
                result.Add(transformer);
        }
        return result;
    }
}
