/*
 * Serializable list of one level's dialogs, initialised empty rather than null.
 */
using System;

[Serializable]
public class LevelDialog {

    public Dialog[] dialogTable = new Dialog[0];
}
