// Stand-in for the Firebase native plug-in (FirebasePlugins): nothing to start.
public static class FirebasePlugins
{
	public static void Init() {}
}
