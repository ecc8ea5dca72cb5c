/// <summary>
/// Two values for a button: Login (0) and DisplayAchivement (1).
/// </summary>
public enum E_GOOGLE_PLAY_BTN
{
	Login,
	DisplayAchivement
}
