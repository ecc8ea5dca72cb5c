// Stand-in for the Blur image effect (Unity standard assets): a camera effect component that is only switched on and off; renders nothing.
using UnityEngine;

public class Blur : MonoBehaviour
{
}
