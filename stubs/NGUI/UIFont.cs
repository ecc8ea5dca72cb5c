// Replacement for NGUI: UIFont, a bitmap font asset (only referenced).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
