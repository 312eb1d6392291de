/*
 * Declares an empty MonoBehaviour component that adds no members of its own.
 */
using UnityEngine;
using Prime31;
public class StoreKitEventListener : MonoBehaviour {
}
