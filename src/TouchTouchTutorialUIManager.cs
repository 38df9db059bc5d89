/*
 * Declares a tutorial UI manager that adds nothing to its base class.
 */
using UnityEngine;

public class TouchTouchTutorialUIManager : GameControllsTutorialUIManager {
}
