// Shader effect bits of a sprite (effectModeFlag = 1 << SHADER_PARAM).
public class SpriteRoot
{
	public enum SHADER_PARAM
	{
		NONE = 0,
		ONLY_Z_DEPTH = 1,
	}
}
