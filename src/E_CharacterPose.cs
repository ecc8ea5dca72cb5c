// Values are indexes into CharacterEntity.PosesGOs; Error is never applied.
public enum E_CharacterPose
{
	Error = -1,
	Standing
}
