// Replacement for Dialoguer (dialogue system): the ids of the dialogues in src/Resources/Dialogues.json.
public enum DialoguerDialogues
{
	Intro = 0,
	Night_Fire = 1,
	Night_Sounds = 2,
	Night_Stars = 3,
}
