/*
 * Message board entry. It shows the message text in one of five palette colours and loads a
 * character icon from an asset bundle. Update runs a state machine: LoadingBundle waits for a
 * non-zero charID, starts the bundle load and shows the loading icon. WaitBundle polls the asset
 * utility until the load is done, then sets the icon texture, hides the loading icon and moves to
 * Finish. ExecuteInEditMode with OnValidate reapplies text and colour in the editor whenever
 * fields change.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class MessageController : MonoBehaviour {
	public readonly static Color32[] messageColor = new Color32[] {
					new Color32(183,  7,  7, 255),
					new Color32(105, 26,211, 255),
					new Color32( 16, 89,222, 255),
					new Color32(103,169, 54, 255),
					new Color32(186,138, 22, 255)};
	[Multiline]
	public	string	message;
	public 	int		colorNumber;
	public	int		charID;

	public AssetUtility assetUtility;

	private	UILabel		label;
	private UITexture	texture;
	private string		assetUIKey;

	private enum SubTask {
		Done,
		LoadingBundle,
		WaitBundle,
		Finish,


	}

	private SubTask subTask;

	private AssetBundle bundle;

	void Awake() {
		label = GameUtility.FindChildComponent<UILabel>(this.gameObject, "Label");
		texture = GameUtility.FindChildComponent<UITexture>(this.gameObject, "Icon");
		
		subTask = SubTask.LoadingBundle;
	}

	void Update() {
		switch (subTask) {
			case SubTask.LoadingBundle:
				// charID 0 counts as unassigned, so the state stays at LoadingBundle and is
				// checked again every frame.
				if (charID == 0) {
					break;
				}
				loadAssetBundle();
				subTask = SubTask.WaitBundle;
				break;

			case SubTask.WaitBundle:
				if (!assetUtility.IsDone(assetUIKey)) {
					break;
				}
				
				SetAssetBundle();

				subTask = SubTask.Finish;
				break;
		}
	}

	private void loadAssetBundle() {
		bundle = null;
		assetUIKey = assetUtility.LoadHouseBoardCharacterUI(charID, 0, out bundle);

		LoadingIconManager.I.ShowLoadingIconAnime();
	}

	private void SetAssetBundle() {
		// When the load call did not hand back the bundle through its out parameter, it is looked
		// up by the key instead.
		if (bundle == null) {
			bundle = assetUtility.GetAssetBundle(assetUIKey);
		}
		
		string bundleDir = AssetUtility.CreateExternalSourceCharacterPath(charID);
		// D3 pads the id, so charID 7 loads "character007_ui_messageboardicon".
		string fileName = string.Format("character{0:D3}_ui_messageboardicon", charID);
		
		texture.mainTexture = AssetBundleUtility.LoadTextureFromAssetBundle(bundle, bundleDir, fileName, ".png");
		
		LoadingIconManager.I.HideLoadingIconAnime();
	}

	public void updateValues() {
		
		// 色が負の値でも安全に参照できるように補正。
		colorNumber %= messageColor.Length;
		if (colorNumber < 0) {
			colorNumber += messageColor.Length;
		}
		
		if (label != null) {
			label.text = message;
			label.color = messageColor[colorNumber];
		}
	}
	
	public bool IsFinish()
	{
		return (subTask == SubTask.Finish);
	}

	void OnValidate()
	{
		updateValues();
	}
}
