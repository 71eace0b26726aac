/*
 * Each frame, while the movie player is Playing or at PlayEnd and has a fresh frame, copies the
 * movie material's shader and properties onto the widget's draw-call material. It does nothing
 * when either reference or that material is missing.
 */
using UnityEngine;

public class MovieUIWidgetHelper : MonoBehaviour {
	public CriManaPlayer manaPlayer;
	public UIWidget uiWidget;
	void Update () {
		if ( manaPlayer != null && uiWidget != null ) {
			switch ( manaPlayer.status )
			{
			case CriManaPlayer.Status.PlayEnd:
			case CriManaPlayer.Status.Playing:
				if ( manaPlayer.frameUpdated == true && uiWidget.drawCall != null && uiWidget.drawCall.dynamicMaterial != null ) {
					uiWidget.drawCall.dynamicMaterial.shader = manaPlayer.movieMaterial.shader;
					uiWidget.drawCall.dynamicMaterial.CopyPropertiesFromMaterial ( manaPlayer.movieMaterial );
				}
				break;
			}
		}
	}
}
