/*
 * Sets a TextMeshPro font size as a fixed fraction of the screen width captured in Awake; an
 * inspector button runs the sizing again.
 */
using UnityEngine;
using TMPro;
using Sirenix.OdinInspector;

public class ResponsiveFontSize : MonoBehaviour
{

	
	[SerializeField]
	private Size size;
	[SerializeField]
	private TextMeshProUGUI txt;

	private int wid;


	private void Awake()
	{
		wid = Screen.width;
	}

	void Start()
	{

		var _size = 12f;
		switch (size)
		{

			case Size.SMALLEST:
				// Example: on a 1080-pixel-wide screen, SMALLEST gives 16.2 and BIGGEST gives
				// 37.8.
				_size = wid * 0.015f;
				break;
			case Size.SMALL:
				_size = wid * 0.02f;
				break;
			case Size.MEDIUM:
				_size = wid * 0.025f;
				break;

			case Size.BIG:
				_size = wid * 0.03f;
				break;

			case Size.BIGGEST:
				_size = wid * 0.035f;
				break;

			case Size.HUGE:
				_size = wid * 0.4f;
				break;

		}

		txt.fontSize = _size;

	}

	[Button(ButtonSizes.Medium)]
	private void ApplySize()
	{
		Start();
	}

	public enum Size
	{
		SMALLEST,
		SMALL,
		MEDIUM,
		BIG,
		BIGGEST,
		HUGE
	}




}
