// Plain stand-in: the maker's Android plug-in that asks Google Play services to update the
// device's security provider. This build runs headless with no Android device and no Play
// services, so there is nothing to install and InstallIfNeeded does nothing.
public static class UUAndroidGms {
	public static class Security {
		public static class ProviderInstaller {
			public static void InstallIfNeeded() {
			}
		}
	}
}
