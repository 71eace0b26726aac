/// <summary>
/// MyPageでもらったラブパスを一時的に記録する
/// ボーナスラブパスならプロパティをtrueにして
/// ラブパスを上の見た目の項目が消すように
/// </summary>
public sealed class MyPageClockManager
{
	// 初期化していればtrue
	public bool Initialize { get; set; }

	// ストーリー読みが終わった時点の時間を記録して、ストーリーを読む前の時間記録用
	public int OldClock { get; set; }

	// シングルトンにしたいので、コンストラクタをprivateにする必要がある
	private MyPageClockManager() {
		// OldClock starts at 0 and Initialize at false until a caller sets them.
		OldClock = 0;
	}

	// クラスのインスタンスを生成
	static MyPageClockManager instance = new MyPageClockManager();

	// 他のクラスからはimtanceを経由してアクセス
	public static MyPageClockManager I
	{
		// A single instance, built when the class initialises and shared by every caller.
		get { return instance; }
	}
}
