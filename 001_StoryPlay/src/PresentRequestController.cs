/// <summary>
/// プレゼント受取API呼び出し管理クラス
/// </summary>
public class PresentRequestController : TextRequestController {

    //--------------------------------------------
    override public void OnRequestCompleted()
    {
        PresentManager presentManager = PresentManager.I;
        PresentInfo presentInfo       = presentManager.GetInfo;

        // A receive count of zero or less hides the badge, clears its text and skips the
        // animation.
        if( (0 < presentInfo.recieveCount) == false ){
            this.SetActive(false);
            label.text = "";
            return;
        }

        int count = presentInfo.recieveCount;
        // Larger counts are capped for display; for example, 120 with a viewMax of 99 shows 99.
        if( viewMax < count ) count = viewMax;
        label.text = count.ToString();
        this.SetActive(true);

        PlayAnime();
    }

}//public class PresentRequestController : TextRequestController
