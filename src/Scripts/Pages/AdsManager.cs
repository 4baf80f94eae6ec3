/// <summary>
/// Shows interstitial ads through PluginManager's ad plugin, naming the placement after the AdType
/// member, from a lazily created singleton that is a plain class rather than a component.
/// </summary>
public enum AdType
{
    Interstitial_Home,
    Interstitial_Game
}

public class AdsManager
{
    static AdsManager m_instance;
    public static AdsManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new AdsManager();
            }
            return m_instance;
        }
    }

    public void ShowAds(AdType type)
    {
        // ToString gives the member name, e.g. "Interstitial_Game".
        PluginManager.Instance.adsPlugin.ShowInterstitial(type.ToString());
    }

    // the screen is blocked while the interstitial comes up
    public void ShowInterstitialWithLoading()
    {
        BlockLayer.Show("BlockLayer2");
        ShowAds(AdType.Interstitial_Game);
        BlockLayer.Remove(1f);
    }
}
