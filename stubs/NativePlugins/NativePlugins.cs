// Stand-in for Voxel Busters Cross Platform Native Plugins (share sheet): prints what the sheet would share,
// then on the next frame reports it closed.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eShareResult { CLOSED }
	public enum eShareOptions { UNDEFINED, MESSAGE, MAIL, FB, TWITTER, WHATSAPP }
	public delegate void SharingCompletion(eShareResult result);

	public class ShareSheet
	{
		public string Text { get; set; }
		public eShareOptions[] ExcludedShareOptions { get; set; }
		public bool screenshot;
		public void AttachScreenShot() { screenshot = true; }
	}

	public class UI
	{
		public void SetPopoverPointAtLastTouchPosition() { }
	}

	public class Sharing
	{
		public void ShowView(ShareSheet sheet, SharingCompletion completion)
		{
			EngineHost.Report("share: " + sheet.Text + (sheet.screenshot ? " (screenshot)" : ""));
			EngineHost.Later(() => { EngineHost.Report("share: closed"); completion(eShareResult.CLOSED); });
		}
	}
}

public static class NPBinding
{
	public static VoxelBusters.NativePlugins.UI UI { get; } = new VoxelBusters.NativePlugins.UI();
	public static VoxelBusters.NativePlugins.Sharing Sharing { get; } = new VoxelBusters.NativePlugins.Sharing();
}
