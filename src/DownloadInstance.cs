public class DownloadInstance {
	public static float percentage;
}
