// Stands in for the Standard Assets image effect Antialiasing: only its enabled flag, which the
// graphics setting turns on and off on the cameras. Nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Antialiasing : MonoBehaviour
	{
	}
}
