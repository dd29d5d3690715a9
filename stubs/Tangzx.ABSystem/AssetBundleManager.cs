// Stand-in for the Tangzx.ABSystem asset-bundle library. src/ only imports the namespace (ParameManager,
// ReturnMainGame, SelectionStateCtr, DisPlaySpentDiaNum) and calls nothing from it; this one empty type
// makes the namespace exist.
namespace Tangzx.ABSystem
{
	public class AssetBundleManager
	{
	}
}
