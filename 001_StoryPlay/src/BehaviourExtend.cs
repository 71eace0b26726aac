using System.Collections;
using UnityEngine;


public static class BehaviourExtend {
    /// <summary>
    /// 指定秒数にコルーチンで処理を実行するメソッド
    /// </summary>
    /// <param name="mono">MonoBehavior動作クラス</param>
    /// <param name="action">実行するメソッド</param>
    /// <param name="time">開始までの秒数</param>
    /// <returns>なし</returns>
    public static void Schedule( this MonoBehaviour mono, System.Action action, float time ) {
        mono.StartCoroutine( ScheduleImpl( action, time ) );
    }

    /// <summary>
    /// 指定秒数にコルーチンで処理を実行するメソッド
    /// </summary>
    /// <param name="mono">MonoBehavior動作クラス</param>
    /// <param name="action">実行するメソッド</param>
    /// <param name="time">開始までの秒数</param>
    /// <returns>なし</returns>
    public static void Schedule( this MonoBehaviour mono, System.Action action, float time, out IEnumerator i) {
        mono.StartCoroutine( i = ScheduleImpl( action, time ) );
    }



    private static IEnumerator ScheduleImpl( System.Action action, float time ) {
        yield return new WaitForSeconds( time );
        action();
    }
}
