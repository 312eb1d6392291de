// One SpriteStudio animation entry of Res.AnimationDatas / AnimeInfosMapPage.AnimationDatas.
public class AnimationData
{
	/// <summary>
	/// The setters are private, so an entry never changes after the constructor.
	/// </summary>
	public Res.ANIMATION_KIND animeKind { get; private set; }
	public string animeName { get; private set; }
	public bool preload { get; private set; }

	public AnimationData(Res.ANIMATION_KIND kind, string name, bool preload)
	{
		animeKind = kind;
		animeName = name;
		this.preload = preload;
	}

	// Resources path: Animation/<kind>/assets/<name>.
	public string GetAnimationPath()
	{
		// The kind is formatted as its enum member name, not its number, so renaming a member
		// changes the path.
		return string.Format("Animation/{0}/assets/{1}", animeKind, animeName);
	}
}
