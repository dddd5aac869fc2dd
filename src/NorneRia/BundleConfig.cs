/*
 * Registers one style bundle and three script bundles under virtual paths read from
 * EncodedStringTable, then adds one named script resource mapping that ScriptManager can resolve
 * by name.
 */
namespace NorneRia
{
	using System.Web;
	using System.Web.Optimization;
	using System.Web.UI;

	public class BundleConfig
	{
		// 有关绑定的详细信息，请访问 http://go.microsoft.com/fwlink/?LinkId=301862
		public static void RegisterBundles(BundleCollection bundles)
		{
			bundles.Add(new StyleBundle(EncodedStringTable.GetEntry(24835)).Include(EncodedStringTable.GetEntry(24845)));

			// This script bundle combines two source paths, and they are concatenated in the order
			// listed.
			bundles.Add(new ScriptBundle(EncodedStringTable.GetEntry(25060)).Include(EncodedStringTable.GetEntry(25045), EncodedStringTable.GetEntry(25015)));

			bundles.Add(new ScriptBundle(EncodedStringTable.GetEntry(24980)).Include(EncodedStringTable.GetEntry(24968)));

			bundles.Add(new ScriptBundle(EncodedStringTable.GetEntry(24674)).Include(EncodedStringTable.GetEntry(24663)));

			// ScriptManager serves DebugPath when the page runs in debug mode and Path otherwise,
			// so both entries must point at versions of the same script.
			ScriptManager.ScriptResourceMapping.AddDefinition(EncodedStringTable.GetEntry(24626), new ScriptResourceDefinition()
			{
				Path = EncodedStringTable.GetEntry(24634),
				DebugPath = EncodedStringTable.GetEntry(24595),
			});
		}
	}
}
