/*
 * Draws one box per servo, stacked at the bottom-left, showing its currentPosition plus 90 as the
 * angle.
 */
using UnityEngine;

public class PositionFeedback : MonoBehaviour
{
    public int textHeight = 25;
    public ServoMover[] armObjects;
    private void OnGUI()
    {
        for(int i = 0; i < armObjects.Length; i++)
        {
            GUI.Box(new Rect(0, Screen.height - armObjects.Length * textHeight + i * textHeight, 150, textHeight), "Servo " + i + " angle = " + (armObjects[i].currentPosition + 90));
        }
    }
}
