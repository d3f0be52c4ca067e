/*
 * Encodes a sample string with HammerSpaceEncryption on Start, or from the "Crypt" context menu,
 * then decodes the result and logs the original, encoded and decoded forms.
 */
using UnityEngine;

public class EncryptionTester : MonoBehaviour {

	public string testString = "The quick brown fox jumps over the lazy dog!?.:;-_*+ÄÖÅ";

	void Start () {
		DoCypting();
	}

	[ContextMenu("Crypt")]
	public void DoCypting(){
		string crypted = HammerSpaceEncryption.CryptString(testString);

		Debug.Log("start");
		Debug.Log(testString);
		Debug.Log("crypted");
		Debug.Log(crypted);
		// The accented letters all have codes below 256, so they come back unchanged instead of as
		// '?'.
		string encrypted = HammerSpaceEncryption.EncryptString(crypted);
		Debug.Log("encrypted");
		Debug.Log(encrypted);
	}

}
