/*
 * Drives the dialog window only through message broadcasts and engine frames, then reads its text
 * meshes and icon animator. Window builds the window by hand. Each test broadcasts a load or
 * display message and steps EngineLoop to watch a line type out, split at a sentence and clear.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DialogTests : World
{
	static DialogWindowBehaviour Window(int maxChars) {
		GameObject go = new GameObject("DialogWindow");
		// The object stays inactive while its fields are set, so the behaviour's Awake and
		// OnEnable run at SetActive(true) with the meshes and animator already in place.
		go.SetActive(false);
		DialogWindowBehaviour window = go.AddComponent<DialogWindowBehaviour>();
		window.textMesh = new GameObject("Text", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
		window.textMesh.maxChars = maxChars;
		window.speakerNameTextMesh = new GameObject("Speaker", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
		window.iconAnimator = new GameObject("Icon", typeof(MeshRenderer), typeof(tk2dSpriteAnimator)).GetComponent<tk2dSpriteAnimator>();
		go.SetActive(true);
		return window;
	}

	[Fact]
	public void BriefingLineAppearsLetterByLetterFromTheFallbackFile() {
		DialogWindowBehaviour window = Window(64);
		List<string> finished = new List<string>();
		MessageSystem.AddListener<string>("DialogFinished", n => finished.Add(n));

		MessageSystem.Broadcast<int, int, int>("LoadDialogByLevel", 1, 0, 0);
		MessageSystem.Broadcast<string>("DisplayDialog", "BriefingStarted");
		EngineLoop.Frame();
		Assert.Equal("L", window.textMesh.text);
		Assert.Equal("Unknown", window.speakerNameTextMesh.text);
		Assert.True(window.iconAnimator.GetComponent<Renderer>().enabled);
		EngineLoop.Run(9);
		Assert.Equal("Land", window.textMesh.text);
		Assert.True(window.iconAnimator.IsPlaying("Talk"));

		EngineLoop.Run(150);
		Assert.Equal("Land on the asteroid and arm every bomb slot.", window.textMesh.text);
		// The whole line is up but DialogFinished has not fired yet: the line stays on screen
		// until the later 200 frames pass, and then the window reports the key and clears.
		Assert.Empty(finished);
		EngineLoop.Run(200);
		Assert.Equal(new[] { "BriefingStarted" }, finished);
		Assert.Equal("", window.textMesh.text);
		Assert.False(window.iconAnimator.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void ALongLineIsShownInPiecesSplitAtSentences() {
		DialogWindowBehaviour window = Window(20);
		MessageSystem.Broadcast<string, string, string>("DisplayLine", "Arm the bombs. Then run away fast", "Test", "Commander");
		List<string> shown = new List<string>();
		for(int frame = 0; frame < 600; frame++) {
			EngineLoop.Frame();
			// A new entry starts when the text stops extending the last one, and growing text
			// replaces it. The 33-character line exceeds maxChars 20, so it shows as 14
			// characters, then 19 (the second gains a full stop), then empty.
			if(shown.Count == 0 || !window.textMesh.text.StartsWith(shown[shown.Count - 1])) {
				shown.Add(window.textMesh.text);
			} else {
				shown[shown.Count - 1] = window.textMesh.text;
			}
		}
		Assert.Equal(new[] { "Arm the bombs.", "Then run away fast.", "" }, shown);
	}
}
