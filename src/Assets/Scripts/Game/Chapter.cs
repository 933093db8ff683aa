/*
 * Lays out one chapter's stage map and scrolls the main camera across it. Init reads the chapter
 * and stage tables, creates one icon per stage at the matching slot, and stores each icon under
 * its stage id. It then puts a user marker and an arrow beside the stage where the player is.
 * FixedUpdate turns a horizontal mouse drag into momentum that moves the camera, keeps it inside a
 * 2048-wide area, and lets it slow down. IsAllClear checks the stars saved for each stage.
 */
using UnityEngine;

public class Chapter : MonoBehaviour 
{
    public GameObject stageIconPrefab = null;
    public GameObject userIconPrefab = null;
    public GameObject arrowIconPrefab = null;

    public GameObject[] stageIconSlot = null;

    public ListEx<int, StageIcon> stageIconList = new ListEx<int, StageIcon>();

    public GameObject userIconObject { get; private set; }
    public GameObject arrowIconObject { get; private set; }

    public int chapterId { get; private set; }

    Vector3 _oldMousePos = Vector3.zero;

    bool _isMouseDown = false;
    float _acceleration = 0;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void FixedUpdate()
    {
        if (_isMouseDown == true)
        {
            Vector3 newMousePos = Input.mousePosition;
            // The drag's pixel change is divided by Util.X_RATIO and scaled by 0.2, then added to
            // the momentum rather than applied directly, so a quick flick keeps gliding after
            // release.
            _acceleration += (newMousePos.x - _oldMousePos.x) / Util.X_RATIO * 0.2f;
            _oldMousePos = newMousePos;
        }

        // While the main map scrolls, drag momentum still builds up, but the camera is not moved
        // and the momentum does not decay.
        if (MainManager.I.mainMap.IsScroll() == true)
            return;

        float toPos = Util.SCREEN_WIDTH / 2;

        // scroll

        Vector3 cameraPos = Camera.main.transform.position;

        // The value is subtracted, so dragging right moves the camera left and the map follows the
        // pointer.
        cameraPos.x -= _acceleration;

        // Keeps the view inside the map; for example, with SCREEN_WIDTH 1024 the camera x stays
        // between 512 and 1536.
        if (cameraPos.x < toPos)
        {
            cameraPos.x = toPos;
        }
        else if (cameraPos.x > 2048 - toPos)
        {
            cameraPos.x = 2048 - toPos;
        }

        Camera.main.transform.position = cameraPos;
        
        // Momentum loses 10% each fixed step (10, 9, 8.1, ...) and snaps to zero below 1, so the
        // glide ends instead of creeping.
        _acceleration *= 0.9f;

        if (Mathf.Abs(_acceleration) < 1)
        {
            _acceleration = 0;
        }
    }

    public void OnMouseDown()
    {
        // Starting the delta from the press point and zeroing momentum makes a new press stop any
        // glide.
        _oldMousePos = Input.mousePosition;
        _isMouseDown = true;
        _acceleration = 0;
    }

    public void OnMouseUp()
    {
        _isMouseDown = false;
    }

    public void ScrollStop()
    {
        _acceleration = 0;
    }

    /// <summary>
    /// The chapter id and the progress stage for its type must be in the tables, and stageIconSlot
    /// needs at least one slot per stage in the chapter.
    /// </summary>
    public void Init(int chapter_id)
    {
        chapterId = chapter_id;
        
        ChapterTable.ChapterData chapterData = Main.I.chapterTable.dic[chapterId];

        int chapter_progress_stage_id = Main.I.userInfo.userStageInfo.progressStageId[chapterData.type];
        
        StageTable.StageData chapter_progress_stage_data = Main.I.stageTable.dic[chapter_progress_stage_id];
        ChapterTable.ChapterData chapter_progress_chapter_data = Main.I.chapterTable.dic[chapter_progress_stage_data.chapterId];

        // Cleared first, so both stay null when no stage matches the progress condition.
        userIconObject = null;
        arrowIconObject = null;

        stageIconList.Clear();

        for (int i = 0; i < Main.I.stageTable.chapterStageList.dic[chapterId].list.Count; i++)
        { 
            StageTable.StageData stageData = Main.I.stageTable.chapterStageList.dic[chapterId].list[i];

            GameObject stageIconObject = (GameObject)Instantiate(stageIconPrefab);
            stageIconObject.transform.parent = transform;
            // The order of chapterStageList decides which slot each stage goes to.
            stageIconObject.transform.position = stageIconSlot[i].transform.position;

            StageIcon stageIcon = stageIconObject.GetComponent<StageIcon>();
            stageIcon.SetStage(this, stageData.id);
            stageIconList.Add(stageData.id, stageIcon);

            if (stageIcon.enablePlay == true)
            {
                // 진행 중인 스테이지

                // 현재 스테이지 (진행 중인 챕터 일때)
                // 또는, progressStageId는 Chapter 마지막 스테이지이고, 다음 Chapter 아이콘일때
                if (chapter_progress_stage_id == stageData.id ||
                    (chapter_progress_stage_id == stageData.nextStageId && chapter_progress_chapter_data.open == 0))
                {
                    BoxCollider2D collider = stageIconObject.GetComponent<BoxCollider2D>();

                    userIconObject = (GameObject)Instantiate(userIconPrefab);
                    userIconObject.transform.parent = transform;
                    // The user icon sits one collider width to the right, and the arrow at the
                    // collider's top edge (center y plus half the height).
                    userIconObject.transform.position = stageIconObject.transform.position + new Vector3(collider.size.x, 0, 0);

                    arrowIconObject = (GameObject)Instantiate(arrowIconPrefab);
                    arrowIconObject.transform.parent = transform;
                    arrowIconObject.transform.position = stageIconObject.transform.position + new Vector3(0, collider.center.y + collider.size.y / 2, 0);
                }
            }
        }

        ScrollStop();
    }

    /// <summary>
    /// Returns false at the first stage with zero stars, and true for a chapter with no stages;
    /// every stage needs an entry in userStageDataList.
    /// </summary>
    public static bool IsAllClear(int chapter_id)
    {
        for (int i = 0; i < Main.I.stageTable.chapterStageList.dic[chapter_id].list.Count; i++)
        {
            StageTable.StageData stageData = Main.I.stageTable.chapterStageList.dic[chapter_id].list[i];

            if (Main.I.userInfo.userStageDataList.dic[stageData.id].star == 0)
            {
                return false;
            }
        }

        return true;
    }
}
