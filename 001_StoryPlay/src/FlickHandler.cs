/*
 * Callback signatures for flicks: one with touch, endpoints and angle, two bare.
 */
using UnityEngine;

 //フリック処理デリゲートの定義
public delegate void FlickHandler(int touchNumber, Vector2 start, Vector2 end, float angle);
public delegate void FlickLeft();
public delegate void FlickRight();
