/// <summary>
/// Avatar on the map: walking check, move to a stage button, set alpha.
/// </summary>
public interface IMapAvater
{    
    bool IsWalking();
    void MoveToStageButton(int stageNo);
	void SetAlpha(float alpha);
}
