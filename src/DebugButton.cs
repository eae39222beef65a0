/*
 * The component's only behaviour is the Instance lookup it inherits, which finds the live
 * DebugButton or makes one.
 */
using UnityEngine;

public class DebugButton : SMonoBehaviour<DebugButton> {
}
