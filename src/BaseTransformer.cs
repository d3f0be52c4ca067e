/*
 * Base for tweens that a TransformerManager runs. Init stores the manager that will host the
 * coroutines. Play and Stop do nothing here, so each subclass provides its own animation.
 */
using UnityEngine;

[System.Serializable]
public class BaseTransformer : ScriptableObject {
    [SerializeField]
    public string stateName;
    [SerializeField]
    protected TransformerManager owner;
    [SerializeField]
    protected TransformerTypes type;
    [SerializeField]
    public bool playOnAwake;
    [SerializeField]
    public string nextState;
    [SerializeField]
    public float beginDelay = 0f;
    [SerializeField]
    public float endDelay = 0f;

    public System.Action OnDone;

    /// <summary>
    /// Null while idle. Subclasses check it in Play to ignore repeat calls and in Stop to know what
    /// to halt.
    /// </summary>
    protected Coroutine currentRoutine;

    public TransformerTypes Type {
        get { return type; }
    }

    public void SetOwner(TransformerManager owner) {
        this.owner = owner;
    }

    public virtual void Init(TransformerManager owner) {
        this.owner = owner;
    }

    public virtual void Play() {

    }

    public virtual void Stop() {

    }
}
