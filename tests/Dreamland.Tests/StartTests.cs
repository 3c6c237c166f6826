/*
 * Checks the program's start and its entry into the world through a fresh Client, using the
 * GlobalBehaviour and RoleController singletons. At start the login layer exists and the arrow
 * keys move the spoken focus between the account and password fields. A password saved after login
 * must decrypt with the PrefsKey written to the settings file. Entering the world replaces the
 * login layer with the main layer.
 */
using Xunit;

// The start: the Player's scene → GlobalBehaviour → the login screen, speaking; its menus by keyboard.
public class StartTests
{
    [Fact]
    public void StartReachesTheLoginScreenAndSpeaksEachFocus()
    {
        var client = new Client();
        Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>());
        // The account field is the first thing spoken, so it holds the focus on start.
        Assert.Equal("账号输入框", client.Heard()[0]);

        client.Press("DownArrow");
        Assert.Contains("密码输入框", client.Heard());
        client.Press("UpArrow");
        Assert.Contains("账号输入框", client.Heard());
    }

    [Fact]
    public void ALoggedInAccountsPasswordIsKeptUnderTheKeyOfTheSettings()
    {
        var client = new Client();
        // The key is written before login, so the saved password is encrypted with it.
        INIOperationClass.INIWriteValue(GamePrefs.iniPath, "Normal", "PrefsKey", "own8keys");
        client.Press("Return", "tester", "DownArrow", "Return", "pw", "DownArrow", "DownArrow", "Return");
        string kept = UnityEngine.PlayerPrefs.GetString("user:tester");
        // The saved value must not match the same password encrypted under another key.
        Assert.NotEqual(GamePrefs.StringEncryption.EncryptDES("pw", "CHANGEME"), kept);
        Assert.Equal("pw", GamePrefs.StringEncryption.DecryptDES(kept, "own8keys"));
    }
}

public class WorldEntryTests
{
    [Fact]
    public void MainUserDataAndLoadMapOkOpenTheMainScreen()
    {
        var client = new Client();
        client.EnterWorld();
        Assert.NotNull(RoleController.GetInstance);
        Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<MainLayer>());
        Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>());
        Assert.Equal(60, RoleController.GetInstance.level);
    }
}
