/*
 * Declares an empty MonoBehaviour subclass with no members.
 */
using UnityEngine;

public class LtBs : MonoBehaviour
{
}
