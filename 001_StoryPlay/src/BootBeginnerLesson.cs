/*
 * Fetches the beginner lesson list and then shows the lesson popup. Show queues the request on the
 * stored ApiRequest, subscribes ReceiveTutorialLesson, shows the loading icon and blocker,
 * disables this component and sets ESubTaskShow. The handler stores the data and re-enables the
 * component. Update then runs SubTaskShow once, which hides the blocker and creates or reuses the
 * popup if TutorialLessonDataManager reports data. When the popup already exists and the data is
 * present, Show skips the request.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 初心者ガイド表示先頭ポップアップ
/// </summary>
public class BootBeginnerLesson : BootPopupController {
    private GameObject          popupInstance;
    private ApiRequest apiRequest;
    private enum ESubTask {
        ESubTaskNone = 0,
        ESubTaskShow,
        ESubTaskUpdate,
        ESubTaskNum,
    }
    private ESubTask eSubTask;

    /// <summary>
    /// The first non-null request sticks, and later calls are ignored.
    /// </summary>
    public override void SetRequest( ApiRequest request = null ) {
        if (this.apiRequest != null) {
            return;
        }
        this.apiRequest = request;
    }

    public override void Show()
    {
        if (popupInstance != null && TutorialLessonDataManager.I.IsLessonData)
        {
            // すでに開いちゃっていた場合
            ShowPopup();
            eSubTask = ESubTask.ESubTaskUpdate;
            return;
        }

        if (!Utility.VERIFY(apiRequest != null)){
            // データなしはあり得ないはず。不正チェック
            return;
        }
        apiRequest.AddPreRequest("/tutorial/lesson/get_list", null);
        apiRequest.ResultReceived += ReceiveTutorialLesson;
        StartCoroutine(apiRequest.SendRequests());

        LoadingIconManager.I.ShowLoadingIconAnime();
        UIUtility.ShowBlocker(5000);
        // Disabling keeps Update from running SubTaskShow before the response arrives.
        this.enabled = false;
        eSubTask = ESubTask.ESubTaskShow;
    }

    // 初心者ガイドの情報を非同期で取得
    IEnumerator ReceiveTutorialLesson(ApiRequest.ReceiveEvent e) {
        // Unsubscribing first means one Show triggers the handler at most once.
        apiRequest.ResultReceived -= ReceiveTutorialLesson;

        // On failure nothing re-enables the component, so the popup is not shown.
        if (e.Success){
            foreach ( ApiRequest.Response response in e ) {
                if (response.method == "/tutorial/lesson/get_list") {
                    TutorialLessonDataManager.I.SetData(response.data);
                    eSubTask = ESubTask.ESubTaskShow;

                    base.enabled = true; // コルーチンが止まってしまうので
                }
            }
        }

        yield break;
    }

    protected override void OnDestroy()
    {
        // The lesson popup is destroyed together with this controller.
        Destroy(popupInstance);
    }

    protected override void Update() {
        base.Update();

        switch (eSubTask)
        {
        case ESubTask.ESubTaskNone:
            break;
        case ESubTask.ESubTaskShow:
            SubTaskShow();
            break;
        case ESubTask.ESubTaskUpdate:
            break;
        }
    }

    private void SubTaskShow()
    {
        // Cleared first, so if the data is missing the show is not retried until Show is called
        // again.
        eSubTask = ESubTask.ESubTaskNone;

        // パースが完了している順次、ポップアップを表示し始める。
        if (TutorialLessonDataManager.I.IsLessonData)
        {
            UIUtility.HideBlocker();
            ShowPopup();
            eSubTask = ESubTask.ESubTaskUpdate;
        }
    }

    // 初心者ガイドのポップアップを表示する
    void ShowPopup()
    {
        // The popup is created from the resource on the first call only, and later calls reuse it.
        if (popupInstance == null){
            // Create instance
            GameObject resource = (GameObject)Resources.Load("BiginnerLesson");
            if (!Utility.VERIFY(resource != null)) return;

            GameObject root = GameUtility.FindGameObject("UI Root");
            if (!Utility.VERIFY(root != null)) return;

            popupInstance = GameUtility.GameInstantiate(resource, "BiginnerLessonPopup", root.transform, 
                                                        Vector3.zero, Vector3.one);
            if (!Utility.VERIFY(popupInstance != null)) return;
        }

        BeginnerLessonController beginnerLessonController = popupInstance.GetComponent<BeginnerLessonController>();
        beginnerLessonController.Show();

        TutorialLessonDataManager.I.ClearPopupRequest();
    }
}
