/// <summary>
/// Implemented by objects whose state is written at each save point and restored on load.
/// </summary>
public interface ISalvable {
	void save(int save);
	void load(int save);
	int currentSavePoint();
}
