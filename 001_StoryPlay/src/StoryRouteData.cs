/// <summary>
/// Plain fields for one route: ids, title, display flag, clear flags and two script files.
/// </summary>
public class StoryRouteData
{
	//m_route_idと対応IDが同じかをチェック
	public int m_route_id;
	public int m_stage_id;
	public int m_chara_id;

	public string title;
    public int display_flag;

	public int sweet_clear;
	public int ecstasy_clear;
	public string sweet_script_file;
	public string ecstasy_script_file;
}
