/*
 * Shows one stage where a contract can be obtained and lets the player jump to it. SetStage has to
 * run first: it stores stageId and sets the boss icon, a "chapter-stage : type" label with either
 * remaining plays or a red note, and the stage name. OnContractObtainRouteBtnClick uses the stored
 * stageId to move the main map and open the stage info dialog for a cleared stage, or shows a
 * message box otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

//========================================
//
// UIContractObtainRouteBox
//
//========================================
public class UIContractObtainRouteBox : MonoBehaviour
{
	#region field
	//========================================
	// 
	//========================================
	public SingleImage						stageIcon;
	public Text								stageInfoText;
	public Text								stageName;

	/// <summary>
	/// Written only by SetStage; until then it keeps the default 0.
	/// </summary>
	public int								stageId { get; private set; }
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
	
	}

	//========================================
	// 
	//========================================
	public void OnContractObtainRouteBtnClick()
	{
		StageTable.StageData t_data = Main.I.stageTable.dic[stageId];
		// The map is moved to the stage's chapter before the info dialog opens for that stage.
		if(Main.I.userInfo.userStageDataList.dic[stageId].clear == true)
		{
			MainManager.I.mainMap.SetChapter(t_data.chapterId, stageId);
			MainUIManager.I.stageInfoDlg.Enable(true, false, stageId);
		}
		else
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[931].text, null);
		}

		// The button sound plays in both branches.
		SoundManager.I.PlaySound("Button01");
	}

	//========================================
	// 
	//========================================
	public void SetStage(int stage_id)
	{
		stageId = stage_id;

		StageTable.StageData t_stage_data = Main.I.stageTable.dic[stage_id];
		ChapterTable.ChapterData t_chapter_data = Main.I.chapterTable.dic[t_stage_data.chapterId];

		// Remaining plays count down from 3 and are clamped at 0; for example, playCount 1 gives
		// 2, and playCount 5 gives 0.
		int t_play_count = Mathf.Max(0, 3 - Main.I.userInfo.userStageDataList.dic[stage_id].playCount);

		stageIcon.SetImage(t_stage_data.bossId);
		stageInfoText.text = t_chapter_data.number.ToString() + "-" + t_stage_data.number.ToString() + " : ";
		// ELITE chapters use string 402, and every other chapter type uses string 401.
		stageInfoText.text += t_chapter_data.type == ChapterType.ELITE ? Main.I.stringTable.dic[402].text : Main.I.stringTable.dic[401].text;
		// A cleared stage gets e.g. "(2/3)" appended; otherwise string 929 is wrapped in a
		// rich-text color tag.
		if(Main.I.userInfo.userStageDataList.dic[stageId].clear == true)
			stageInfoText.text += "(" + t_play_count.ToString() + "/" + 3.ToString() + ")";
		else
			stageInfoText.text += "<color=#FF6464FF>(" + Main.I.stringTable.dic[929].text + ")</color>";

		stageName.text = Main.I.stringTable.dic[t_stage_data.stageNameId].text;
	}
	#endregion
}
