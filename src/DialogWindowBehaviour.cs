/*
 * Shows dialog text in a tk2d text mesh one letter at a time, with an animated speaker icon and
 * name, all driven by message-system events. Dialogs are loaded from XML resources, either per
 * level or by name. Each line is split into pieces no longer than the text mesh's maxChars and
 * stored under its trigger event. DisplayDialog or DisplayLine picks a dialog, RunCurrentDialog
 * resets the shared indices and timers, and Update then steps through lines, pieces and letters.
 * When the final line's hold time runs out, the display is cleared, the end sound plays and
 * DialogFinished is broadcast with the dialog's name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dialog watcher.
/// </summary>
public class DialogWindowBehaviour : MonoBehaviour
{
	/// <summary>
	/// The icon resource path.
	/// </summary>
	public const string ICON_RESOURCE_PATH = "Prefabs/GUI/Game/";

	/// <summary>
	/// Both folders are Resources-relative: level and named dialogs are looked up in the first, and
	/// the shared fallback "dialog_random" in the second.
	/// </summary>
	public const string LEVEL_DIALOG_RESOURCE_PATH = "Data/Dialog/Level/";
	public const string RANDOM_DIALOG_RESOURCE_PATH = "Data/Dialog/";
	
	/// <summary>
	/// Each clip is optional and is broadcast to "PlaySoundOneShot" only when assigned: letterSound
	/// at volume 0.5 for each non-space letter, startSound and endSound at 0.7.
	/// </summary>
	public AudioClip letterSound;
	public AudioClip startSound;
	public AudioClip endSound;

	/// <summary>
	/// The text mesh.
	/// </summary>
	public tk2dTextMesh textMesh;

	/// <summary>
	/// The speaker name text mesh.
	/// </summary>
	public tk2dTextMesh speakerNameTextMesh;

	/// <summary>
	/// The icon animator.
	/// </summary>
	public tk2dSpriteAnimator iconAnimator;

	/// <summary>
	/// Gates both UpdateText and UpdateIcon; set by RunCurrentDialog and cleared only once the
	/// final line's hold time has run out, which is also what DisplayDialogDontInterrupt checks.
	/// </summary>
	private bool running;

	/// <summary>
	/// The level dialog dictionary.
	/// </summary>
	private Dictionary<string , ParsedLineData[]> levelDialogDictionary;

	/// <summary>
	/// The current dialog.
	/// </summary>
	private ParsedLineData[] currentDialog;

	/// <summary>
	/// The current name of the dialog.
	/// </summary>
	private string currentDialogName = string.Empty;

	/// <summary>
	/// The current name of the dialog icon.
	/// </summary>
	private string currentIconName = string.Empty;
	
	/// <summary>
	/// The letter index.
	/// </summary>
	private int letterIndex;

	/// <summary>
	/// The line piece index.
	/// </summary>
	private int linePieceIndex;

	/// <summary>
	/// The line index.
	/// </summary>
	private int lineIndex;

	/// <summary>
	/// The letter delay.
	/// </summary>
	public float letterDelay = 0.025f;

	/// <summary>
	/// The line piece delay.
	/// </summary>
	public float linePieceDelay = 3.0f;

	/// <summary>
	/// The line delay.
	/// </summary>
	public float lineDelay = 3.0f;
	
	/// <summary>
	/// The letter timer.
	/// </summary>
	private float letterTimer;

	/// <summary>
	/// The line piece timer.
	/// </summary>
	private float linePieceTimer;

	/// <summary>
	/// The line timer.
	/// </summary>
	private float lineTimer;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		textMesh.text = string.Empty;
		speakerNameTextMesh.text = string.Empty;
		iconAnimator.GetComponent<Renderer>().enabled = false;

		// ParseLines fills the dictionary; currentDialog starts as an empty array rather than
		// null, and nothing plays until RunCurrentDialog sets running.
		levelDialogDictionary = new Dictionary<string, ParsedLineData[]>();
		currentDialog = new ParsedLineData[0];

		MessageSystem.AddListener<string, string, string>("DisplayLine", DisplayLine);
		MessageSystem.AddListener<string>("DisplayDialog", DisplayDialog);
		MessageSystem.AddListener<string>("DisplayDialogDontInterrupt", DisplayDialogDontInterrupt);
		MessageSystem.AddListener<int, int, int>("LoadDialogByLevel", LoadDialogByLevel);
		MessageSystem.AddListener<string>("LoadDialogByName", LoadDialogByName);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if(currentDialog != null)
		{
			UpdateText();
			UpdateIcon();
		}
	}

	/// <summary>
	/// Updates the text.
	/// </summary>
	private void UpdateText()
	{
		if(running)
		{
			// Order of work: wait out lineTimer, then for each piece wait out linePieceTimer, type
			// its letters one per letterDelay, move to the next piece, then the next line; past
			// the last line the final text is held for lineDelay before the reset.
			if(lineIndex < currentDialog.Length)
			{
				// we wait before entering a new line
				if(lineTimer > 0)
				{
					lineTimer -= Time.deltaTime;
				}
				else if(linePieceIndex < currentDialog[lineIndex].linePieceTable.Length)
				{
					// we wait before the next piece of the line
					if(linePieceTimer > 0)
					{
						linePieceTimer -= Time.deltaTime;
					}
					else if(letterIndex < currentDialog[lineIndex].linePieceTable[linePieceIndex].Length)
					{
						// we update the text by adding new letters with delays
						if(letterTimer > 0)
						{
							letterTimer -= Time.deltaTime;
						}
						else
						{
							// The timer is reset after a letter is added and decremented on later
							// frames, so at 60 fps (about 0.0167 s per frame) a letterDelay of
							// 0.025 goes 0.025, 0.0083, -0.0083, then adds the next letter: one
							// letter every third frame.
							letterTimer = letterDelay;

							// Each piece starts on a cleared mesh, so pieces replace one another
							// instead of accumulating.
							if(letterIndex == 0)
							{
								textMesh.text = string.Empty;

								// SetIcon stores "Unknown" when the icon resource is missing, so a
								// speaker without an icon is reloaded at the start of every piece;
								// the name shown is the raw speakerIconName either way.
								if(currentIconName != currentDialog[lineIndex].speakerIconName)
								{
									SetIcon(currentDialog[lineIndex].speakerIconName);
									speakerNameTextMesh.text = currentDialog[lineIndex].speakerIconName;
								}
							}
							
							char letter = currentDialog[lineIndex].linePieceTable[linePieceIndex][letterIndex];
							textMesh.text += letter;
							
							// Spaces, including the trailing space a piece may end with, are typed
							// silently.
							if(letter != ' ' && letterSound != null)
							{
								MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", letterSound, 0.5f);
							}

							letterIndex++;
						}
					}
					else
					{
						// Reached on the frame after a piece's last letter; zeroing letterIndex is
						// what switches UpdateIcon back to Idle. The pause timer is only armed
						// when another piece follows, so the last piece of a line is held by
						// lineDelay instead.
						letterIndex = 0;
						linePieceIndex++;
						if(linePieceIndex < currentDialog[lineIndex].linePieceTable.Length)
						{
							linePieceTimer = linePieceDelay;
						}
					}
				}
				else
				{
					// Arming lineTimer keeps the last piece of a line on screen for lineDelay
					// before the next line clears it, and also after the final line.
					linePieceIndex = 0;
					lineTimer = lineDelay;
					lineIndex++;
				}
			}
			else // the dialog is displayed
			{
				if(lineTimer > 0)
				{
					lineTimer -= Time.deltaTime;
				}
				else
				{
					// reset dialog parameters
					lineIndex = 0;
					lineTimer = 0;
					
					textMesh.text = string.Empty;
					speakerNameTextMesh.text = string.Empty;
					iconAnimator.GetComponent<Renderer>().enabled = false;
					
					if(endSound != null)
					{
						MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", endSound, 0.7f);
					}

					// Clearing running stops both updates; the message carries the name set by
					// DisplayDialog or DisplayLine so listeners can tell which dialog ended.
					running = false;
					MessageSystem.Broadcast<string>("DialogFinished", currentDialogName);
				}
			}
		}
	}

	/// <summary>
	/// Updates the icon.
	/// </summary>
	private void UpdateIcon()
	{
		if(running)
		{
			// letterIndex is above zero only while a piece is being typed, so the icon talks while
			// letters appear and idles during the pauses.
			if(letterIndex > 0)
			{
				iconAnimator.Play("Talk");
			}
			else
			{
				iconAnimator.Play("Idle");
			}
		}
	}
	
	/// <summary>
	/// Set the icon.
	/// </summary>
	/// <param name="iconName">Icon name.</param>
	private void SetIcon(string iconName)
	{
		tk2dSpriteAnimation iconAnimation = null;
		// Example: iconName "Robot" loads "Prefabs/GUI/Game/IconRobotAnimations"; if that is not
		// found, the generic unknown library is used.
		iconAnimation = Resources.Load(ICON_RESOURCE_PATH + "Icon" + iconName + "Animations", typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
		if(iconAnimation == null)
		{
			iconAnimation = Resources.Load(ICON_RESOURCE_PATH + "IconUnknownAnimations", typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;				
			currentIconName = "Unknown";
		}
		else
		{
			currentIconName = iconName;
		}

		iconAnimator.Library = iconAnimation;
	}

	/// <summary>
	/// Loads the dialog by level.
	/// </summary>
	/// <param name="levelNumber">Level number.</param>
	/// <param name="worldNumber">World number.</param>
	/// <param name="loops">loop number.</param>
	public void LoadDialogByLevel(int levelNumber, int worldNumber, int loops)
	{
		LevelDialog levelDialog = null;
		// Example: level 3, world 2, loops 1 gives "dialog_lvl3_w2_l1" under Data/Dialog/Level/.
		string dialogPath = "dialog_lvl" + levelNumber.ToString() + "_w" + worldNumber.ToString() + "_l" + loops.ToString();

		if(!FileUtilities.XmlResourceReader<LevelDialog>(LEVEL_DIALOG_RESOURCE_PATH + dialogPath, out levelDialog))
		{
			FileUtilities.XmlResourceReader<LevelDialog>(RANDOM_DIALOG_RESOURCE_PATH + "dialog_random", out levelDialog);
		}

		// ParseLines runs only when a dialog object was read, so a failed load leaves the
		// previously loaded dialogs in place.
		if(levelDialog != null)
		{
			ParseLines(levelDialog);
		}
	}

	public void LoadDialogByName(string name)
	{
		LevelDialog levelDialog = null;
		// Same lookup and fallback as LoadDialogByLevel, with the file named "dialog_" plus the
		// given name.
		string dialogPath = "dialog_" + name;
		
		if(!FileUtilities.XmlResourceReader<LevelDialog>(LEVEL_DIALOG_RESOURCE_PATH + dialogPath, out levelDialog))
		{
			FileUtilities.XmlResourceReader<LevelDialog>(RANDOM_DIALOG_RESOURCE_PATH + "dialog_random", out levelDialog);
		}
		
		if(levelDialog != null)
		{
			ParseLines(levelDialog);
		}
	}
	
	/// <summary>
	/// Parses the lines.
	/// </summary>
	/// <param name="levelDialog">Level dialog.</param>
	private void ParseLines(LevelDialog levelDialog)
	{
		// Loading replaces every stored dialog; a dialog already playing keeps going because
		// currentDialog still references its own array.
		levelDialogDictionary.Clear();

		foreach(Dialog d in levelDialog.dialogTable)
		{
			ParsedLineData[] _parsedLineTable = new ParsedLineData[d.lineTable.Length];
			List<string> _parsedLinePieceTable = new List<string>();

			for(int i = 0; i < d.lineTable.Length; i++)
			{
				_parsedLineTable[i].speakerIconName = d.lineTable[i].speakerIconName;

				_parsedLinePieceTable = ParseLine(d.lineTable[i].line);

				_parsedLineTable[i].linePieceTable = new string[_parsedLinePieceTable.Count];
				for(int j = 0; j < _parsedLineTable[i].linePieceTable.Length; j++)
				{
					_parsedLineTable[i].linePieceTable[j] = _parsedLinePieceTable[j];
				}
			}

			// Trigger events must be unique within a file, since Dictionary.Add throws
			// ArgumentException on a repeated key.
			levelDialogDictionary.Add(d.triggerEvent, _parsedLineTable);
		}
	}

	private List<string> ParseLine(string line)
	{
		List<string> _linePieceTable = new List<string>();
		
		// A line that fits the text mesh is kept whole, ". " included; only longer lines are cut.
		if(line.Length <= textMesh.maxChars)
		{
			_linePieceTable.Add(line);
		}
		else
		{
			// Splitting on ". " drops the period, which ParseSentence adds back to each sentence's
			// last word. With maxChars 10, "Go now. Run fast" becomes "Go now." and "Run fast.".
			string[] _sentenceTable = line.Split(new string[]{". "}, System.StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < _sentenceTable.Length; i++)
			{
				if(_sentenceTable[i].Length > 0)
				{
					_linePieceTable.AddRange(ParseSentence(_sentenceTable[i]));
				}
			}
		}

		return _linePieceTable;
	}

	private List<string> ParseSentence(string sentence)
	{
		List<string> _linePieceTable = new List<string>();

		// Greedy word wrap: words are appended while they fit in maxChars, a word that does not
		// fit starts a new piece, and words of maxChars letters or more are cut into maxChars
		// chunks.
		string[] _wordTable = sentence.Split(' ');
		string _linePiece = string.Empty;

		for(int i = 0; i < _wordTable.Length; i++)
		{
			if(_wordTable[i].Length > 0)
			{
				if(_wordTable[i].Length < textMesh.maxChars)
				{
					// The space added after the previous word is already in _linePiece and counts
					// toward the limit, so a flushed piece may end with a space.
					if(_linePiece.Length + _wordTable[i].Length <= textMesh.maxChars)
					{
						_linePiece += _wordTable[i];
					}
					else
					{
						_linePieceTable.Add(_linePiece);
						_linePiece = _wordTable[i];
					}

					// A piece that has reached maxChars gets neither a separating space nor a
					// closing period.
					if(_linePiece.Length < textMesh.maxChars)
					{
						if(i < _wordTable.Length - 1)
						{
							_linePiece += " ";
						}
						else
						{	
							char lastLetter = _linePiece[_linePiece.Length - 1];

							if(lastLetter != '!' && lastLetter != '?' && lastLetter != '.')
							{
								_linePiece += ".";
							}
						}
					}
				}
				else
				{
					if(_linePiece.Length > 0)
					{
						_linePieceTable.Add(_linePiece);
						_linePiece = string.Empty;
					}

					string _wordBody = _wordTable[i];
					
					while(_wordBody.Length > 0)
					{
						// Example with maxChars 4 and the last word "abcdefghij": "abcd" and
						// "efgh" are emitted at once, and "ij" becomes "ij." and stays open for
						// the final flush.
						int charNbrToTake = _wordBody.Length;
						
						if(charNbrToTake > textMesh.maxChars)
						{
							charNbrToTake = textMesh.maxChars;
						}
						
						_linePiece = _wordBody.Substring(0, charNbrToTake);
						_wordBody = _wordBody.Remove(0,charNbrToTake);

						if(_wordBody.Length <= 0 && _linePiece.Length < textMesh.maxChars)
						{
							if(i < _wordTable.Length - 1){
								_linePiece += " ";
							}
							else
							{
								char lastLetter = _linePiece[_linePiece.Length - 1];
								
								if(lastLetter != '!' && lastLetter != '?')
								{
									_linePiece += ".";
								}
							}
						}

						// Only full chunks are emitted here; a shorter remainder stays in
						// _linePiece so the following words can join it.
						if(_linePiece.Length >= textMesh.maxChars)
						{
							_linePieceTable.Add(_linePiece);
							_linePiece = string.Empty;
						}
					}
				}
			}
		}

		// Flushes the last open piece; a sentence made only of spaces yields no pieces.
		if(_linePiece.Length > 0)
		{
			_linePieceTable.Add(_linePiece);
		}

		return _linePieceTable;
	}

	/// <summary>
	/// Displaies the line.
	/// </summary>
	/// <param name="line">Line.</param>
	/// <param name="dialogName">Dialog name.</param>
	/// <param name="speakerIconName">Speaker icon name.</param>
	public void DisplayLine(string line, string dialogName, string speakerIconName)
	{
		ParsedLineData _parsedLineTable;
		// Builds a one-line dialog from raw text, outside the dictionary, and starts it at once,
		// replacing any dialog in progress.
		_parsedLineTable = new ParsedLineData();
		_parsedLineTable.speakerIconName = speakerIconName;
		
		List<string> _parsedLinePieceTable = new List<string>();
		_parsedLinePieceTable = ParseLine(line);

		_parsedLineTable.linePieceTable = new string[_parsedLinePieceTable.Count];
		for(int i = 0; i < _parsedLineTable.linePieceTable.Length; i++)
		{
			_parsedLineTable.linePieceTable[i] = _parsedLinePieceTable[i];
		}
		
		currentDialog = new ParsedLineData[1]{_parsedLineTable};

		currentDialogName = dialogName;

		RunCurrentDialog();
	}

	/// <summary>
	/// Displaies the dialog.
	/// </summary>
	/// <param name="dialogType">Dialog type.</param>
	public void DisplayDialog(string dialogType)
	{
		// Unknown trigger names are ignored and leave any running dialog as it is; a known one
		// restarts playback even while another dialog is running.
		if(levelDialogDictionary.ContainsKey(dialogType))
		{
			if(levelDialogDictionary.TryGetValue(dialogType, out currentDialog))
			{
				currentDialogName = dialogType;

				RunCurrentDialog();
			}
		}
	}

	public void DisplayDialogDontInterrupt(string dialogType)
	{
		if(!running)
			DisplayDialog(dialogType);
	}

	/// <summary>
	/// Runs the current dialog.
	/// </summary>
	private void RunCurrentDialog()
	{
		// init dialog parameters
		letterIndex = 0;
		// With lineTimer at zero, the first line starts typing on the next Update instead of
		// waiting lineDelay.
		linePieceIndex = 0;
		lineIndex = 0;
		letterTimer = 0;
		linePieceTimer = 0;
		lineTimer = 0;
		
		textMesh.text = string.Empty;
		// currentDialog must hold at least one line here, since the first line's speaker is read
		// before anything plays.
		speakerNameTextMesh.text = currentDialog[lineIndex].speakerIconName;
		iconAnimator.GetComponent<Renderer>().enabled = true;

		MessageSystem.Broadcast("DialogStarted");

		// The start sound is skipped when this replaces a dialog that is still running;
		// DialogStarted is broadcast either way.
		if(!running && startSound != null)
		{
			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", startSound, 0.7f);
		}

		running = true;
	}	
}
