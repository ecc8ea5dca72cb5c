// CAction sets Nothing when it has no skill to check; any other value shows the result.
public enum E_CActionResultDisplayType
{
	Standard,
	Nothing
}
