/*
 * Shows the current chapter's number, name and background as a timed banner. Enable(true) fills
 * the images and text from the chapter table, makes them fully transparent and starts step 0.
 * Update then fades them in over 0.5 s, holds for 1 s and fades them out over 0.5 s before
 * deactivating the object. _step and _stepTime are the only state carried between frames, and
 * SetStep zeroes the timer so each step measures its own elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;

//========================================
//
// UIChapterName
//
//========================================
public class UIChapterName : MonoBehaviour
{
	#region field
	//========================================
	// 
	//========================================
	public SingleImage						bg;
	public SingleImage						number;
	public Text								nameText;

	private int								_step;
	private float							_stepTime;
	#endregion


	#region method
	//========================================
	// 
	//========================================
	private void Start()
	{
		
	}

	//========================================
	// 
	//========================================
	private void Update()
	{
		// The delta is added before the switch, so a step's first frame already counts that
		// frame's time.
		_stepTime += Time.deltaTime;

		switch(_step)
		{
		case 0:
			{
				if(_stepTime < 0.5f)
				{
					// t_value runs from 0 to 1 over half a second; for example, 0.25 s gives alpha
					// 0.5.
					float t_value = _stepTime / 0.5f;
					Color t_color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t_value);
					bg.image.color = t_color;
					number.image.color = t_color;
					nameText.color = t_color;
				}
				else
				{
					// Forces full opacity, because the last lerp frame can stop short of alpha 1.
					bg.image.color = Color.white;
					number.image.color = Color.white;
					nameText.color = Color.white;
					SetStep(1);
				}
			}
			break;

		case 1:
			{
				if(_stepTime >= 1f)
					SetStep(2);
			}
			break;

		case 2:
			{
				if(_stepTime < 0.5f)
				{
					float t_value = _stepTime / 0.5f;
					// Same timing as step 0 but reversed, so 0.25 s into this step gives alpha 0.5
					// again.
					Color t_color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), t_value);
					bg.image.color = t_color;
					number.image.color = t_color;
					nameText.color = t_color;
				}
				else
				{
					bg.image.color = new Color(1f, 1f, 1f, 0f);
					number.image.color = new Color(1f, 1f, 1f, 0f);
					nameText.color = new Color(1f, 1f, 1f, 0f);

					// Deactivating the GameObject stops Update, so step 2 does not keep running
					// after the fully transparent colors are set.
					Enable(false);
				}
			}
			break;
		}
	}

	//========================================
	// 
	//========================================
	public void Enable(bool enable_)
	{
		gameObject.SetActive(enable_);
		if(enable_ == true)
		{
			ChapterTable.ChapterData t_data = Main.I.chapterTable.dic[Main.I.currentChapterId];

			number.SetImage(t_data.number);
			nameText.text = Main.I.stringTable.dic[t_data.nameId].text;
			bg.SetImage((int)t_data.type);

			// Starting from alpha 0 lets the step-0 fade begin from invisible, whatever colors
			// were left from an earlier showing.
			bg.image.color = new Color(1f, 1f, 1f, 0f);
			number.image.color = new Color(1f, 1f, 1f, 0f);
			nameText.color = new Color(1f, 1f, 1f, 0f);

			SetStep(0);
		}
	}

	//========================================
	// 
	//========================================
	private void SetStep(int step_)
	{
		_step = step_;
		_stepTime = 0f;
	}
	#endregion
}
