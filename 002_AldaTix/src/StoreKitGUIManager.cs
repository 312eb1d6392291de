/*
 * Declares an empty component deriving from Prime31's MonoBehaviourGUI that adds no members.
 */
using UnityEngine;
using Prime31;
public class StoreKitGUIManager : MonoBehaviourGUI {
}
