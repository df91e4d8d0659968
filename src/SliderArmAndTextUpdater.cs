/*
 * Ties a UI slider and a text label to a ServoMover. In input mode, each slider update sends a
 * position to the servo and shows the slider value as a voltage. In tracker mode, Update shows the
 * servo's current position every frame.
 */
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class SliderArmAndTextUpdater : MonoBehaviour
{
	public Text targetText;
	public Slider mainSlider;
	private string originalText;
	public ServoMover myServo;
	public bool invertVoltageRange = false;
	public bool isPositionTracker = false;

	// Use this for initialization
	void Start ()
	{
		originalText = targetText.text;
		UpdateSliderText();
		// The slider value is offset by 90 before it is sent, so a slider value of 135 passes 45
		// to SetPosition.
		myServo.SetPosition(mainSlider.value - 90.0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isPositionTracker)
			UpdateSliderText();
	}

	public void UpdateSliderText()
	{
		if(!isPositionTracker)
		{
			float servoValue = mainSlider.value;
			if(invertVoltageRange) //needed because transformer voltage was wrong orientation to number mapping
			{
				// Mirrors the slider over its 0..180 span, so 30 becomes 150.
				servoValue = 180 - servoValue;
			}
			myServo.SetPosition(servoValue - 90.0f);
			// The label maps 0..180 onto 0..5, so a slider value of 90 reads "2.5 Volts".
			targetText.text = originalText + ((mainSlider.value / 180f) * 5f).ToString() + " Volts";
		}
		else
		{
			targetText.text = originalText + myServo.currentPosition.ToString();
		}
	}
}
