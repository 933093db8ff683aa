/*
 * Keeps the chapter map objects and scrolls the main camera across them, with each chapter 2048
 * units wide. SetChapter replaces all chapter objects with one placed at x 0. PrevChapter and
 * NextChapter add a neighbour at x -2048 or 2048 and change currentChapterId while oldChapterId
 * keeps the old id. The FixedUpdate step machine then slides the camera past the edge, removes the
 * old chapter, moves the new one to 0 and shifts the camera to match. CameraMoveFront and
 * CameraMoveBack set a target x inside the chapter for the same machine to scroll to, and IsScroll
 * reports whether any move is under way.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMap : MonoBehaviour
{
    public GameObject[] chapterPrefabs;
    public GameObject cloudPrefab;

    /// <summary>
    /// A target x of 0 means no target is set. Update_Scroll and IsScroll both treat 0 as idle.
    /// </summary>
    bool _createCloud;
    float _cameraTargetPosX;

    int _step;
    float _stepTime;

    /// <summary>
    /// Chapter id shown before a transition. It differs from Main.I.currentChapterId only while a
    /// chapter scroll is pending.
    /// </summary>
    public int oldChapterId { get; private set; }

    /// <summary>
    /// Chapter objects in creation order. During a transition, index 0 is the chapter being left.
    /// </summary>
    List<GameObject> _chapterList = new List<GameObject>();

    /// <summary>
    /// The most recently created chapter.
    /// </summary>
    public Chapter chapter { get; private set; }

    // ------------------------------------------------------------------------
    // 시스템
    // ------------------------------------------------------------------------
    
    void Start()
    {
        // Matches the current chapter so that no transition starts on the first FixedUpdate.
        oldChapterId = Main.I.currentChapterId;
    }

    void Update()
    {
        Update_Cloud();
    }

    void Update_Cloud()
    {
        if (false == _createCloud)
        {
            // Spawns five clouds as children, at random x between 0 and 2048 and random y between
            // 100 and 620. The flag makes this happen only once.
            for (int i = 0; i < 5; ++i)
            {
                GameObject cloud_obj = (GameObject) Instantiate(cloudPrefab);
                cloud_obj.transform.parent = this.transform;
                CloudObject cloud_script = cloud_obj.GetComponent<CloudObject>();
                Vector3 pos = Vector3.zero;
                pos.x = Util.RandomMinMax(0, 2048);
                pos.y = Util.RandomMinMax(100, 620);
                cloud_script.transform.position = pos;
            }

            _createCloud = true;
        }
    }

    void FixedUpdate()
    {
        Update_Scroll();
    }

    void Update_Scroll()
    {
        if (Main.I.currentChapterId == oldChapterId && 0 == _cameraTargetPosX)
            return;

        Vector3 camera_pos = Camera.main.transform.position;
        float center_x = Util.SCREEN_WIDTH / 2.0f;
        // Speed is in units per FixedUpdate and is not scaled by time, so the scroll rate follows
        // the physics step rate.
        float speed = 100.0f;
        _stepTime += Time.fixedDeltaTime;
        switch (_step)
        {
            case 0: // 대기
                // A chapter change takes priority over a camera target. The direction comes from
                // comparing chapter ids, or the target with the camera x.
                if (Main.I.currentChapterId < oldChapterId)         SetStep(1);
                else if (Main.I.currentChapterId > oldChapterId)    SetStep(3);
                else if (_cameraTargetPosX < Camera.main.transform.position.x) SetStep(5);
                else if (_cameraTargetPosX > Camera.main.transform.position.x) SetStep(6);
                break;

            case 1: // 이전 챕터로 이동 처리
                camera_pos.x -= speed;
                // With SCREEN_WIDTH at 1280, the scroll stops at -640, which shows x -1280 to 0:
                // the right end of the previous chapter placed at -2048.
                if (camera_pos.x < -center_x)
                {
                    camera_pos.x = -center_x;
                    SetStep(2);
                }
                break;

            case 2:
                // Removes the old chapter at index 0, moves the new one from -2048 to 0 and moves
                // the camera by +2048 to 2048 - center_x, so the view does not jump.
                RemoveChapter();            // 뒤쪽 챕터 제거
                oldChapterId = Main.I.currentChapterId;
                MainUIManager.I.chapterName.Enable(true);
                camera_pos.x = 2048.0f - center_x;
                _chapterList[0].transform.position = Vector3.zero;
                SetStep(0);
                break;

            case 3: // 다음 챕터로 이동 처리
                camera_pos.x += speed;
                // Stops at 2048 + center_x, which shows the left edge of the next chapter placed
                // at 2048.
                if (camera_pos.x > 2048.0f + center_x)
                {
                    camera_pos.x = 2048.0f + center_x;
                    SetStep(4);
                }
                break;

            case 4:
                // The new chapter moves from 2048 to 0 and the camera moves from 2048 + center_x
                // to center_x, so the view stays the same.
                RemoveChapter();            // 뒤쪽 챕터 제거
                oldChapterId = Main.I.currentChapterId;
                MainUIManager.I.chapterName.Enable(true);
                camera_pos.x = 2048.0f - center_x;
                camera_pos.x = center_x;
                _chapterList[0].transform.position = Vector3.zero;
                SetStep(0);
                break;

            case 5: // 타겟 위치로 이동
                camera_pos.x -= speed;
                // Scrolls toward the target, snaps to it on overshoot, then clears the target and
                // returns to idle.
                if (camera_pos.x <= _cameraTargetPosX) 
                {
                    camera_pos.x = _cameraTargetPosX;
                    _cameraTargetPosX = 0.0f;
					SetStep(0);
                }
                break;

            case 6: // 타겟 위치로 이동
                camera_pos.x += speed;
                if (camera_pos.x >= _cameraTargetPosX) 
                {
                    camera_pos.x = _cameraTargetPosX;
                    _cameraTargetPosX = 0.0f;
					SetStep(0);
                }
                break;
        }
        Camera.main.transform.position = camera_pos;
    }

    public void SetChapter(int chapter_id, int stage_id)
    {
        SetChapter(chapter_id);

        Vector3 camera_pos = Camera.main.transform.position;
        // A stage id not found in the chapter leaves the camera where it is. Otherwise the camera
        // centres on the stage icon, clamped to [half, 2048 - half]; for example, half 640 and
        // icon x 1900 give 1408.
        if (true == chapter.stageIconList.dic.ContainsKey(stage_id))
        {
            float half = Util.SCREEN_WIDTH / 2.0f;
            camera_pos.x = Mathf.Min(2048.0f - half, Mathf.Max(half, chapter.stageIconList.dic[stage_id].transform.position.x));
        }
        Camera.main.transform.position = camera_pos;
    }
    
    public void SetChapter(int chapter_id)
    {
        // Sets both ids to the same value, so no scroll transition starts. It also writes
        // Main.I.currentChapterId.
        ClearChapter();

        oldChapterId = chapter_id;
        Main.I.currentChapterId = chapter_id;

        // The prefab is chosen by the table index of the chapter id.
        int index = Main.I.chapterTable.GetIndex(Main.I.currentChapterId);
        var chapter_obj = (GameObject)Instantiate(chapterPrefabs[index], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        chapter_obj.transform.parent = this.transform;
        chapter = chapter_obj.GetComponent<Chapter>();
        chapter.Init(Main.I.currentChapterId);
        _chapterList.Add(chapter_obj);
    }
    
    public void PrevChapter()
    {
        if (true == IsFirstChapter())
            return;

        oldChapterId = Main.I.currentChapterId;
        // Changing currentChapterId while oldChapterId keeps the old id is what makes
        // Update_Scroll begin the transition.
        Main.I.currentChapterId = Main.I.currentChapterId - 1000;

        int index = Main.I.chapterTable.GetIndex(Main.I.currentChapterId);
        var chapter_obj = (GameObject)Instantiate(chapterPrefabs[index], new Vector3(-2048.0f, 0.0f, 0.0f), Quaternion.identity);
        chapter_obj.transform.parent = this.transform;
        chapter = chapter_obj.GetComponent<Chapter>();
        chapter.Init(Main.I.currentChapterId);
        _chapterList.Add(chapter_obj);

        // Hides the chapter name. Step 2 or 4 shows it again once the scroll ends.
        MainUIManager.I.chapterName.Enable(false);
        SetStep(0);
    }
    
    public void NextChapter()
    {
        if (true == IsLastChapter())
            return;

        oldChapterId = Main.I.currentChapterId;
        // Mirrors PrevChapter: the new chapter is placed one chapter width to the right.
        Main.I.currentChapterId = Main.I.currentChapterId + 1000;

        int index = Main.I.chapterTable.GetIndex(Main.I.currentChapterId);
        var chapter_obj = (GameObject)Instantiate(chapterPrefabs[index], new Vector3(2048.0f, 0.0f, 0.0f), Quaternion.identity);
        chapter_obj.transform.parent = this.transform;
        chapter = chapter_obj.GetComponent<Chapter>();
        chapter.Init(Main.I.currentChapterId);
        _chapterList.Add(chapter_obj);

        MainUIManager.I.chapterName.Enable(false);
        SetStep(0);
    }

    void RemoveChapter() // 화면 뒤쪽 챕터 제거
    {
        if (0 == _chapterList.Count)
            return;

        GameObject chapter_obj = _chapterList[0];
        _chapterList.Remove(chapter_obj);
        Destroy(chapter_obj);
    }

    void ClearChapter()
    {
        if (0 == _chapterList.Count)
            return;

        // Destroy only marks the objects for removal at the end of the frame. The list itself is
        // emptied at once.
        for (int i = 0; i < _chapterList.Count; ++i)
        {
            GameObject chapter_obj = _chapterList[i];
            Destroy(chapter_obj);
        }
        _chapterList.Clear();
    }

    public void CameraMoveFront()
    {
        float center_x = Util.SCREEN_WIDTH / 2.0f;
        // The target is the chapter's first screen. Step 0 picks step 5 or 6 by comparing the
        // target with the camera x.
        _cameraTargetPosX = center_x;
        chapter.ScrollStop();
        SetStep(0);
    }

    public void CameraMoveBack()
    {
        float center_x = Util.SCREEN_WIDTH / 2.0f;
        // The target is the chapter's last screen, half a screen in from 2048.
        _cameraTargetPosX = 2048.0f - center_x;
        chapter.ScrollStop();
        SetStep(0);
    }

    /// <summary>
    /// A chapter is first when no table entry exists 1000 ids below it. It is last when no entry
    /// exists 1000 above it or its own open value is 0.
    /// </summary>
    public bool IsFirstChapter()    { int chapter_id = Main.I.currentChapterId - 1000; if (!Main.I.chapterTable.dic.ContainsKey(chapter_id)) return true; return false; }
    public bool IsLastChapter()     { int chapter_id = Main.I.currentChapterId + 1000; if (!Main.I.chapterTable.dic.ContainsKey(chapter_id)) return true; if (0 == Main.I.chapterTable.dic[Main.I.currentChapterId].open) return true; return false; }

    // 챕터 및 카메라 이동 중
    public bool IsScroll()
    {
        // Returns true while a chapter change is pending, a target is set, or any step other than
        // idle is running.
        if (Main.I.currentChapterId != oldChapterId) return true;
        if (_cameraTargetPosX != 0) return true;
        if (_step != 0) return true;
        return false;
    }

    void SetStep(int step_)
    {
        _step = step_;
        _stepTime = 0.0f;
    }
}
