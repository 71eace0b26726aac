/*
 * Base for scene units: empty virtual Unity callbacks plus PreRequest and OnRequestCompleted,
 * which the scene controller calls before sending its request and after parsing the responses.
 */
using UnityEngine;

/**
 * API通信用のUnit基底クラス.
 * このクラスを継承させて使います.
 */
public class UnitBehaviour : MonoBehaviour
{
	protected virtual void Awake() {
	}
	protected virtual void Start() {
	}
	protected virtual void OnDestroy() {
	}
	protected virtual void Update() {
	}
	protected virtual void LateUpdate() {
	}
	public virtual void PreRequest(ApiRequest request)
	{
	}
	public virtual void OnRequestCompleted()
	{
	}
	protected virtual void OnEnable() {
	}
	protected virtual void OnDisable() {
	}
}
