using UnityEngine;
using System;

public class VersionDependedEnablerIOS : MonoBehaviour {
	
	public string minVersion = "10.0";
	
	void Awake()
	{
		#if UNITY_IOS
		if (!LGLPlayerPrefsES.GetKeyExists("DeactivationSoftVersionOS") && !SystemInfo.operatingSystem.Contains(minVersion)) {
			
				BSDebug.say(this, "Disabling object due to OS <-> BSPlayerPrefs mismatch");
				
				LGLPlayerPrefsES.SetBool("DeactivationSoftVersionOS", true);
				
				gameObject.SetActive(false);
		}
		#endif
	}
}
