using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The account screens from the "me" tab (UI_RootBottom.ToMy) through the player and the server.
public class AccountTests
{
    static readonly string[] OpenLogin = { "wait 3", "toggle ui_rootbottom/panel/me on", "wait 1" };
    const string PersonalCenter = @"ui_personalcenter\n(.*\n)*\s+zhuxiaoBtn \[button\]\n\s+label ""注销""";

    // The SMS code last sent to mobile, read from the server's log (the phone) once it is there.
    static string Code(Programs run, string mobile)
    {
        for (int i = 0; i < 200; i++, Thread.Sleep(50))
            lock (run.ServerLog)
            {
                var sms = run.ServerLog.LastOrDefault(l => l.StartsWith("SMS to " + mobile + ": verification code "));
                if (sms != null) return sms.Split(' ').Last();
            }
        throw new TimeoutException("no SMS to " + mobile);
    }

    static string Play(Programs run, IEnumerable<string> commands) => run.PlayTyped(OpenLogin.Concat(commands)).Replace("\r", "");

    static readonly string[] LogOut = { "click zhuxiaoBtn", "wait 0.5", "click sureCanObj/sureB", "wait 0.5", "click zhuxiaoBtn", "wait 1" };

    // A password login whose first try is wrong: its message is closed, then the right password logs in.
    static string[] PasswordLogin(string account, string wrong, string right) => new[] { "toggle pwdLoginT on", "type accountIfd " + account,
        "type pwdIfd " + wrong, "click loginBtn", "wait 1", "tree mesP", "click onlySureB", "type pwdIfd " + right, "click loginBtn", "wait 1.5" };

    static string Stored(Programs run, string key) => (string)SyncTests.Memory(run)[key];

    static IEnumerable<string> QuickLogin(Programs run, string mobile, Func<string, string> typedCode)
    {
        yield return "type accountIfd " + mobile;
        yield return "click SendSmscodeBtn";
        yield return "wait 1.5";
        yield return "tree quickLoginObj";
        yield return "tree mesP";
        yield return "type smscodeIfd " + typedCode(Code(run, mobile));
        yield return "wait 1.5";
        yield return "tree Canvas/panel/root_panel";
        yield return "tree mesP";
    }

    // Without a token the tab opens the login screen in quick-login mode; in password mode the login
    // button stays disabled until the account is typed.
    [Fact]
    public void MeTabOpensTheLoginScreenWhoseButtonNeedsAnAccount()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, new[] { "tree Canvas/panel/root_panel", "toggle pwdLoginT on", "type pwdIfd 123456", "tree loginBtn",
            "type accountIfd 13800000001", "tree loginBtn", "quit" });

        Assert.Matches(@"root_panel\n\s+pt_login\n(.*\n)*\s+quickLoginT \[toggle on\](.*\n)*\s+quickLoginObj\n\s+smscodeIfd", log);
        Assert.Contains("loginBtn [button disabled]", log);
        Assert.Matches(@"loginBtn \[button\]\n\s+label ""登录""", log);
    }

    // A new phone number: the code from the server's log signs it up and in; the personal center opens.
    [Fact]
    public void QuickLoginWithANewNumberOpensThePersonalCenter()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, QuickLogin(run, "13912345678", code => code).Append("quit"));

        Assert.Matches(@"SendSmscodeBtn ""获取验证码"" \[button\]\n\s+SendSmscodeMT ""(60|59)""", log);
        Assert.Contains("cont \"发送验证码成功！\"", log);
        Assert.Contains("GET /api/user/LoginFast", run.ServerLog);
        Assert.Matches(PersonalCenter, log);
        Assert.Equal("13912345678", Stored(run, "account"));
        Assert.Equal(2, (int)SyncTests.Memory(run)["accountType"]);
        Assert.NotEqual("", Stored(run, "Token"));
    }

    // A second start keeps the login: the tab opens the personal center, whose button logs out after
    // the confirmation and then leads to the login screen.
    [Fact]
    public void SecondStartKeepsTheLoginUntilLogOut()
    {
        using var run = new Programs().StartServer();
        Play(run, QuickLogin(run, "13912345678", code => code).Append("quit"));
        string log = Play(run, new[] { "tree Canvas/panel/root_panel", "click zhuxiaoBtn", "wait 0.5", "tree mesP",
            "click sureCanObj/sureB", "wait 0.5", "tree zhuxiaoBtn", "click zhuxiaoBtn", "wait 1", "tree Canvas/panel/root_panel", "quit" });

        Assert.Matches(PersonalCenter, log);
        Assert.Contains("cont \"确定注销\"", log);
        Assert.Matches(@"zhuxiaoBtn \[button\]\n\s+label ""登录""", log);
        Assert.Matches(@"root_panel\n\s+pt_login", log.Substring(log.LastIndexOf("> tree")));
        Assert.Equal("", Stored(run, "Token"));
        Assert.Equal("", Stored(run, "password"));
    }

    // After a log-out in the same run, a wrong password shows the server's message; the right one logs in and
    // stores the account.
    [Fact]
    public void PasswordLoginAfterAWrongPassword()
    {
        using var run = new Programs().StartServer();
        string[] login = PasswordLogin("13800000001", "654321", "123456");
        string log = Play(run, login.Take(2).Concat(login.Skip(7)).Append("tree zhuxiaoBtn").Concat(LogOut).Concat(login)
            .Append("tree Canvas/panel/root_panel").Append("quit"));

        Assert.Contains("label \"注销\"", log.Substring(log.IndexOf("> tree zhuxiaoBtn")));

        Assert.Contains("cont \"用户名或密码错误\"", log);
        Assert.Matches(PersonalCenter, log);
        var stored = SyncTests.Memory(run);
        Assert.Equal("13800000001", (string)stored["account"]);
        Assert.Equal(1, (int)stored["accountId"]);
        Assert.EndsWith("/head_1.png", (string)stored["headpic"]);
        Assert.NotEqual("", (string)stored["Token"]);
    }

    [Fact]
    public void GuestLoginStoresAGuestToken()
    {
        using var run = new Programs().StartServer();
        Play(run, new[] { "click quickExBtn", "wait 1", "quit" });

        Assert.Contains("GET /api/user/GuestLogin", run.ServerLog);
        Assert.NotEqual("", Stored(run, "Token"));
        Assert.Equal(200, (int)SyncTests.Memory(run)["accountType"]);
        Assert.Equal("", Stored(run, "account"));
    }

    // The code's countdown goes on when the login screen comes back from the register screen, and when the password
    // reset screen is opened again, so a new code can be asked for once it ends.
    [Fact]
    public void CodeCountdownsGoOnWhenTheirScreensComeBack()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, new[] { "type accountIfd 13912345678", "click SendSmscodeBtn", "wait 1.5", "click sureObj/onlySureB",
            "tree quickLoginObj", "click registerBtn", "wait 1", "key LeftArrow", "wait 2", "tree quickLoginObj",
            "click forgetPwdBtn", "wait 1", "type Account_XG 13800000002", "click SendValidate_XG", "wait 1.5", "click sureObj/onlySureB",
            "tree pt_modifypwd", "key LeftArrow", "wait 1", "click forgetPwdBtn", "wait 2", "tree pt_modifypwd", "quit" });

        var counts = Regex.Matches(log, @"SendSmscodeMT ""(\d+)""").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.True(counts[1] < counts[0], string.Join(" then ", counts));
        var reset = Regex.Matches(log, @"countDownTxt ""(\d+)""").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.True(reset[1] < reset[0], string.Join(" then ", reset));
    }

    // The register screen opens with its buttons disabled and says that registration is paused.
    [Fact]
    public void RegisterScreenSaysRegistrationIsPaused()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, new[] { "click registerBtn", "wait 1", "tree pt_register", "tree mesP", "quit" });

        Assert.Contains("obtainVeriCodeBtn [button disabled]", log);
        Assert.Contains("nextBtn [button disabled]", log);
        Assert.Contains("cont \"密码注册暂时停用！\\n 请使用手机号快捷登录！\"", log);
    }

    // A fresh code changes the password (a '#' in it reaches the server); confirming logs in with the new one. After a
    // restart of the server on the same data folder the new password still logs in and the old one is refused.
    [Fact]
    public void ChangePasswordThenLogInWithTheNewOne()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, ChangePassword(run));

        Assert.Contains("cont \"修改成功，确定并登录...\"", log);
        Assert.Matches(PersonalCenter, log);
        lock (run.ServerLog) Assert.Contains("GET /api/user/login", run.ServerLog.SkipWhile(l => l != "GET /api/user/ChangePassword"));
        Assert.Equal("13800000002", Stored(run, "account"));

        run.StartServer();
        log = Play(run, LogOut.Concat(PasswordLogin("13800000002", "abc123", "new#pass1")).Append("tree Canvas/panel/root_panel").Append("quit"));

        Assert.Contains("cont \"用户名或密码错误\"", log);
        Assert.Matches(PersonalCenter, log.Substring(log.LastIndexOf("> tree")));
    }

    static IEnumerable<string> ChangePassword(Programs run)
    {
        yield return "click forgetPwdBtn";
        yield return "wait 1";
        yield return "type Account_XG 13800000002";
        yield return "click SendValidate_XG";
        yield return "wait 1";
        yield return "click sureObj/onlySureB";
        yield return "type Validate_XG " + Code(run, "13800000002");
        yield return "type Pwd_XG new#pass1";
        yield return "type Pwd_XG1 new#pass1";
        yield return "click Login_XG";
        yield return "wait 1";
        yield return "tree mesP";
        yield return "click sureObj/onlySureB";
        yield return "wait 1.5";
        yield return "tree Canvas/panel/root_panel";
        yield return "quit";
    }

    // A wrong code is refused with the server's message, in quick login and in the password reset.
    [Fact]
    public void WrongCodeIsRefused()
    {
        using var run = new Programs().StartServer();
        string log = Play(run, QuickLogin(run, "13912345678", code => code + "0").Concat(new[] {
            "click forgetPwdBtn", "wait 1", "type Account_XG 13800000001", "type Validate_XG 000000", "type Pwd_XG newpass1",
            "type Pwd_XG1 newpass1", "click Login_XG", "wait 1", "tree mesP", "quit" }));

        Assert.Contains("cont \"验证码错误\"", log);
        Assert.Equal(2, log.Substring(log.LastIndexOf("> tree")).Split("cont \"验证码错误\"").Length - 1);
        Assert.DoesNotContain("修改成功", log);
        Assert.Equal("", Stored(run, "Token"));
    }

    // A request that fails (no server) calls back null, so the screen says the code was not sent.
    [Fact]
    public void UnreachableServerFailsTheCodeRequestWithAMessage()
    {
        using var run = new Programs().NoServer();
        string log = Play(run, new[] { "type accountIfd 13912345678", "click SendSmscodeBtn", "wait 1", "tree mesP", "quit" });

        Assert.Contains("cont \"发送验证码失败！\"", log);
    }
}
