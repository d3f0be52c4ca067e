using UnityEngine;
using System;

public class VersionDependedEnablerIOS : MonoBehaviour {
	
	public string minVersion = "10.0";
	
	void Awake()
	{
		#if UNITY_IOS
		if (!LGLPlayerPrefsES.GetKeyExists("DeactivationSoftVersionOS") && IsOlderThan(UnityEngine.iOS.Device.systemVersion, minVersion)) {
			
				BSDebug.say(this, "Disabling object due to OS <-> BSPlayerPrefs mismatch");
				
				LGLPlayerPrefsES.SetBool("DeactivationSoftVersionOS", true);
				
				gameObject.SetActive(false);
		}
		#endif
	}
	
	private static bool IsOlderThan(string current, string minimum)
	{
		string[] c = current.Split('.');
		string[] m = minimum.Split('.');
		for (int i = 0; i < Math.Max(c.Length, m.Length); i++) {
			int a = 0, b = 0;
			if (i < c.Length) int.TryParse(c[i], out a);
			if (i < m.Length) int.TryParse(m[i], out b);
			if (a != b) return a < b;
		}
		return false;
	}
}
