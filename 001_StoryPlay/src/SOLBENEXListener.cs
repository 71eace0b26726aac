/*
 * Relays eight named callbacks, each carrying one string, to static C# events. Each public static
 * on... method writes three debug log lines, then raises its matching event with the same string
 * if anything has subscribed. The only state is the eight static event fields. They are shared by
 * every caller and tied to no instance, so a subscription outlives the object that made it until
 * it is removed or Init clears it. Subscribers should be added after Init, since Init drops any
 * that came before.
 */
using UnityEngine;

public class SOLBENEXListener : MonoBehaviour {
    /// <summary>
    /// Every delegate here has the same shape. The string reaches subscribers unchanged and is
    /// never parsed.
    /// </summary>
    public delegate void OnGameStart(string aParam);
    public static event OnGameStart EOnGameStart;

    public delegate void OnGamePause(string aParam);
    public static event OnGamePause EOnGamePause;

    public delegate void OnGameResume(string aParam);
    public static event OnGameResume EOnGameResume;

    public delegate void OnGameRestart(string aParam);
    public static event OnGameRestart EOnGameRestart;

    public delegate void OnGameExit(string aParam);
    public static event OnGameExit EOnGameExit;

    public delegate void OnNoticeResult(string aParam);
    public static event OnNoticeResult EOnNoticeResult;

    public delegate void OnInAppBillingResult(string aParam);
    public static event OnInAppBillingResult EOnInAppBillingResult;

    public delegate void OnTaskEnd(string aParam);
    public static event OnTaskEnd EOnTaskEnd;


    public static void onGameStart(string aParam){
        Debug.Log("-------------------onGameStart---------------------");
        // The parameter is appended with no separator, and a null value adds nothing, so the line
        // then ends at the class name.
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        // An event with no subscribers is null, so this check keeps the call from throwing.
        // Handlers run synchronously in subscription order, and an exception in one skips the rest
        // and reaches the caller.
        if (EOnGameStart != null) {
            EOnGameStart (aParam);
        }
    }

    public static void onGamePause(string aParam){
        Debug.Log("-------------------onGamePause---------------------");
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        if (EOnGamePause != null) {
            EOnGamePause (aParam);
        }
    }

    public static void onGameResume(string aParam){
        Debug.Log("-------------------onGameResume---------------------");
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        if (EOnGameResume != null) {
            EOnGameResume (aParam);
        }
    }

    public static void onGameRestart(string aParam){
        Debug.Log("-------------------onGameRestart---------------------");
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        if (EOnGameRestart != null) {
            EOnGameRestart (aParam);
        }
    }

    public static void onGameExit(string aParam){
        Debug.Log("-------------------onGameExit---------------------");
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        if (EOnGameExit != null) {
            EOnGameExit (aParam);
        }
    }

    public static void onNoticeResult(string aParam){
        Debug.Log("-------------------onNoticeResult---------------------");
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        if (EOnNoticeResult != null) {
            EOnNoticeResult (aParam);
        }
    }

    public static void onInAppBillingResult(string aParam){
        Debug.Log("-------------------onInAppBillingResult---------------------");
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        if (EOnInAppBillingResult != null) {
            EOnInAppBillingResult (aParam);
        }
    }

    public static void onTaskEnd(string aParam){
        Debug.Log("-------------------onTaskEnd---------------------");
        Debug.Log("callback SOLBENEXListener"+aParam);
        Debug.Log("-----------------------------------------------");

        if (EOnTaskEnd != null) {
            EOnTaskEnd (aParam);
        }
    }


    /// <summary>
    /// Assigning null removes every handler, including those added by other classes. Until someone
    /// subscribes again, a later callback is only logged.
    /// </summary>
    public static void Init(){
        EOnGameStart = null;
        EOnGamePause = null;
        EOnGameResume = null;
        EOnGameRestart = null;
        EOnGameExit = null;
        EOnNoticeResult = null;
        EOnInAppBillingResult = null;
        EOnTaskEnd = null;
    }
}
