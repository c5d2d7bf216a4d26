/*
 * Shows the bundle service's latest version in a UI Text. If the service is not ready yet, it
 * waits for one version result, writes it to the label, and then unsubscribes.
 */
using TellaDor.Services;
using UnityEngine.UI;

public class HSimBundleVersionLabel : UnityEngine.MonoBehaviour
{

	public Text Label;

	[Zenject.Inject]
	private IBundleService bundleservice;


	[Zenject.Inject]
	protected void Initialize()
	{
		if (bundleservice.IsServiceReady)
		{
			Label.text = bundleservice.ReadLatestVersion();
		}
		else
		{
			bundleservice.OnBundleVersionResult += new BundleManagerVersion(HandleLabelversion);
		}
	}

	private void HandleLabelversion(string result)
	{
		Label.text = result;
		bundleservice.OnBundleVersionResult -= new BundleManagerVersion(HandleLabelversion);
	}
}
