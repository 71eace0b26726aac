/*
 * Holds one boolean in a static instance, so a value set before a scene load, as
 * SalePopupController does, can still be read afterwards.
 */
using UnityEngine;

public sealed class SalePopupStartManager {
	private bool bootPopup;
	private SalePopupStartManager() {
		bootPopup = false;
	}

	private static SalePopupStartManager instance
		= new SalePopupStartManager();

	public bool BootPopup {
		get { return bootPopup; }
		set { bootPopup = value; }
	}

	public static SalePopupStartManager GetInstance() {
		return instance;
	}
	public static SalePopupStartManager I {
		get { return instance; }
	}

	public bool IsBootPopup() {
		return bootPopup;
	}
}
