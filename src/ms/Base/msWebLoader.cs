// A web page loading in the app's web view (msUtility.WebPageManager); Stop takes it off the screen.
public class msWebLoader
{
	public void Stop()
	{
		msUtility.WebPageManager().Hide();
	}
}
