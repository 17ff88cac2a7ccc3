/*
 * Declares a MonoBehaviour component with no members or behavior.
 */
using UnityEngine;

public class EveryplayPanel : MonoBehaviour {
}
