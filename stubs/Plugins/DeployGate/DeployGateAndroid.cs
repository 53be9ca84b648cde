// Stand-in for the DeployGate SDK's Unity bridge: nothing to install here.
public static class DeployGateAndroid
{
	public static void Install()
	{
	}
}
