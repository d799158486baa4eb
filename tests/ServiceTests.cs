/*
 * Calls the service class directly, without WCF hosting, against the configured database. xUnit
 * builds a new instance for each test, so every test gets a fresh GUID as identifiers. Hash
 * rebuilds a client's proof as the lowercase hex SHA-256 of identifiers followed by the nonce.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SelbeVel;
using Xunit;

public class ServiceTests
{
    readonly CGLocatorAppAuthenticationService service = new CGLocatorAppAuthenticationService();
    readonly string identifiers = Guid.NewGuid().ToString();

    string Hash(string nonce)
    {
        return string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(identifiers + nonce)).Select(b => b.ToString("x2")));
    }

    [Fact]
    public void RegisteredComputerAuthenticates()
    {
        Assert.True(service.RegisterComputer("admin", "secret", "desk " + identifiers, identifiers));
        Assert.True(service.AuthenticateUser(Hash("n1"), "n1"));
        Assert.Equal("desk " + identifiers, service.AuthenticateUserGetUsername(Hash("n1"), "n1"));
        // The hash of n2 sent with nonce n1 must fail, so the nonce that is sent has to be the one
        // that was hashed.
        Assert.False(service.AuthenticateUser(Hash("n2"), "n1"));
    }

    [Fact]
    public void WrongAdminPasswordRegistersNothing()
    {
        Assert.False(service.RegisterComputer("admin", "wrong", "desk", identifiers));
        // Registration was refused, so no station has these identifiers and the lookup yields
        // null.
        Assert.Null(service.AuthenticateUserGetUsername(Hash("n1"), "n1"));
    }

    [Fact]
    public void NewLogIsUpdatedWithIpInfo()
    {
        var first = service.NewLog("desk", "111", "222", "locate", null, null, "app");
        Assert.True(first > 0);
        Assert.True(service.NewLog("desk", "111", "222", "locate", null, null, "app") > first);
        Assert.True(service.UpdateLogWithIpInfo(first, "127.0.0.1", "info"));
    }
}
