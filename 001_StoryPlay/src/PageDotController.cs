/*
 * Shows one dot per page in a UIGrid, cloned from a child template named Dot, with the current
 * page's dot black and the others white. setPageCount rebuilds every dot and then reapplies the
 * current page.
 */
using UnityEngine;

public class PageDotController : MonoBehaviour {
	const string BLACK_DOT_SPRITE_NAME = "DecoChatScrollMarkBlack";
	const string WHITE_DOT_SPRITE_NAME = "DecoChatScrollMarkDefault";
	int pageCount,currentPage;
	UIGrid		grid;
	GameObject	dot;
	
	void Awake () {
		grid = GetComponent<UIGrid>();
		dot = transform.Find("Dot").gameObject;
		// The template leaves the grid so it is neither laid out nor destroyed as a page dot.
		dot.transform.parent = null;
		dot.SetActive(false);
		setPageCount(1);
		setCurrentPage(0);
	}
	
	// ドットの数を設定
	public void setPageCount(int pages){
		//現在のドットを全部削除
		System.Collections.Generic.List<GameObject> deleteDots = new System.Collections.Generic.List<GameObject> ();
		foreach (Transform dotTransform in grid.transform) {
			deleteDots.Add( dotTransform.gameObject );
	    }
		foreach (GameObject gameObject in deleteDots) {
			// Unparenting at once drops the dot from childCount and from Find, since Destroy only
			// takes effect later.
			gameObject.transform.parent = null;
			Destroy(gameObject);
	    }
		
		for (int i=0; i<pages; i++) {
			GameObject gameObj = (GameObject)Instantiate( dot );
			gameObj.GetComponent<UISprite>().spriteName = WHITE_DOT_SPRITE_NAME;
			gameObj.SetActive(true);
			gameObj.name = "Dot_" + i.ToString ();
			grid.AddChild( gameObj.transform );
		}
		pageCount = pages;
		setCurrentPage(currentPage);
		grid.Reposition();
	}
	
	// 現在のページを設定
	public void setCurrentPage(int page)
	{
		// page must be below the dot count; each dot is looked up by its Dot_i name.
		Utility.ASSERT( page < grid.transform.childCount );
		
		for (int i=0; i<pageCount; i++) {
				GameObject item = grid.transform.Find ("Dot_" + i.ToString ()).gameObject;
				item.GetComponent<UISprite>().spriteName = (i == page) ? BLACK_DOT_SPRITE_NAME : WHITE_DOT_SPRITE_NAME;
		  }
		currentPage = page;
	}
}
