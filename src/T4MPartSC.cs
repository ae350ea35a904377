/*
 * Declares a component with no members; attaching it adds no data or behaviour.
 */
using UnityEngine;

public class T4MPartSC : MonoBehaviour
{
}
