/*
 * xUnit tests that rebuild the example scene against a fresh local Backend for each test, then
 * feed it text commands. After every command a host frame runs, and the tests check which UI
 * objects are active, PlayerPrefs values, the outfits of spawned players and the staking rows.
 * Parallel runs are turned off because the tests share static state: Example.objects, PlayerPrefs,
 * Player.localPlayer and APIManager.instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit creates a new instance for each test, so every test gets its own backend and scene, and
/// Dispose tears the backend down afterwards.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// Taking a free address keeps one backend from colliding with the port of the one before it.
    /// </summary>
    readonly Backend backend = new Backend(Backend.FreeAddress());

    public JobTests()
    {
        // The scene is built after the backend exists, so its API calls go to that backend's
        // address.
        Example.Build(backend.address);
    }

    public void Dispose()
    {
        backend.Dispose();
    }

    static GameObject Get(string name) => Example.objects[name];

    static NetworkManagerMMO Manager => Get("Network Manager").GetComponent<NetworkManagerMMO>();

    /// <summary>
    /// The result follows the array order, so an expected array such as { false, false, true }
    /// means only index 2 is shown.
    /// </summary>
    static IEnumerable<bool> Shown(GameObject[] items) => items.Select(item => item.activeSelf);

    /// <summary>
    /// Each child of "Rows" becomes its name and amount joined by a space, for example "Ann 50".
    /// </summary>
    static IEnumerable<string> Rows() => Get("Rows").transform.Cast<Transform>()
        .Select(row => row.GetComponent<StakBlock>()).Select(block => block.Name.text + " " + block.Amount.text);

    /// <summary>
    /// Running a frame after each command lets that command's responses and network messages finish
    /// before the next command starts.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Example.Do(line);
            Host.RunFrame();
        }
    }

    /// <summary>
    /// These checks hold after a signup or login succeeds: a token is stored, the client is in
    /// handshake, the account is the backend's user id, and the only server offered is "World" on
    /// loopback.
    /// </summary>
    static void AssertClientStarted(string userId)
    {
        Assert.False(string.IsNullOrEmpty(APIManager.instance.JWTToken));
        Assert.False(Get("Api Loader").activeSelf);
        Assert.Equal(NetworkState.Handshake, Manager.state);
        Assert.True(Get("Character Creation").activeSelf);
        Assert.Equal(userId, Get("Network Manager").GetComponent<NetworkAuthenticatorMMO>().loginAccount);
        Assert.Equal("World", Get("Server").GetComponent<Dropdown>().options.Single().text);
        Assert.Equal("127.0.0.1", Manager.networkAddress);
        Assert.Equal("127.0.0.1", Manager.clientAddress);
    }

    /// <summary>
    /// A refusal shows the popup text and leaves the client offline, with character creation
    /// hidden.
    /// </summary>
    static void AssertRefused(string message)
    {
        Assert.True(Get("Popup").activeSelf);
        Assert.Equal(message, Get("Message").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(NetworkState.Offline, Manager.state);
        Assert.False(Get("Character Creation").activeSelf);
    }

    [Fact]
    public void LoginScreensStartHiddenAndOpenOneAtATime()
    {
        Assert.False(Get("Email Login Screen").activeSelf);
        Assert.False(Get("Email SignUp Screen").activeSelf);
        Run("open login");
        Assert.True(Get("Email Login Screen").activeSelf);
        // Opening signup also hides the login screen.
        Run("open signup");
        Assert.False(Get("Email Login Screen").activeSelf);
        Assert.True(Get("Email SignUp Screen").activeSelf);
    }

    [Fact]
    public void HairButtonShowsTheNextHairOnlyAndSavesIt()
    {
        var changer = Get("Character Creation").GetComponent<PlayerClothChanger>();
        // Two presses from index 0 reach index 2, and a third press wraps back to 0. The chest
        // slot is not touched and keeps showing its first item.
        Run("hair", "hair");
        Assert.Equal(new[] { false, false, true }, Shown(changer.Hair));
        Assert.Equal(2, PlayerPrefs.GetInt("HairID"));
        Run("hair");
        Assert.Equal(new[] { true, false, false }, Shown(changer.Hair));
        Assert.Equal(0, PlayerPrefs.GetInt("HairID"));
        Assert.Equal(new[] { true, false }, Shown(changer.Chest));
    }

    [Fact]
    public void CharacterShowsTheSavedItemOfEachSlot()
    {
        PlayerPrefs.SetInt("HairID", 1);
        // A HatID of 3 ends with no hat shown.
        PlayerPrefs.SetInt("HatID", 3);
        Run("spawn");
        var character = Get("Character").GetComponent<CustomCharactershow>();
        Assert.Equal(new[] { false, true, false }, Shown(character.Hair));
        Assert.DoesNotContain(true, Shown(character.Hat));
    }

    [Fact]
    public void LocalPlayersSavedOutfitReachesEverySlot()
    {
        PlayerPrefs.SetInt("ShirtsID", 2);
        // A HatID of -1 also hides every hat.
        PlayerPrefs.SetInt("HatID", -1);
        Run("spawn");
        var props = Player.localPlayer.GetComponent<CustomProps>();
        Assert.Equal(new[] { false, false, true }, Shown(props.Shirtst));
        Assert.DoesNotContain(true, Shown(props.Hat));
        var slots = new[] { props.Bottom, props.Shoes, props.Hair, props.Moustache, props.Beard, props.Shoulder, props.Belt, props.Gloves };
        // Slots with no saved ID show exactly one item.
        Assert.All(slots, slot => Assert.Single(slot, item => item.activeSelf));
    }

    [Fact]
    public void CopySpawnedWithValuesShowsThemOnStartClient()
    {
        var props = Example.NewPlayer().GetComponent<CustomProps>();
        // These values are set before Spawn, so the client-side start on the host has to apply
        // them.
        props.hairID = 2;
        props.BeltID = 1;
        NetworkServer.Spawn(props.gameObject);
        Assert.Equal(new[] { false, false, true }, Shown(props.Hair));
        Assert.Equal(new[] { false, true, false }, Shown(props.Belt));
    }

    [Fact]
    public void KeyKMirrorsOnlyTheLocalPlayerThroughTheCube()
    {
        Run("spawn");
        var other = Example.NewPlayer();
        NetworkServer.Spawn(other);
        Run("key K");
        Assert.Equal(new Vector3(-3, 0, -2), Player.localPlayer.transform.position);
        // The other player keeps its spawn position, so only the local player is moved.
        Assert.Equal(new Vector3(5, 0, 2), other.transform.position);
    }

    [Fact]
    public void MaterialGetsOffsetAndColourOnTheRenderersOwnCopy()
    {
        var renderer = Get("Cube").GetComponent<Renderer>();
        Assert.Equal(new Vector2(0.5f, 0.25f), renderer.material.mainTextureOffset);
        Assert.Equal(new Color(1, 0, 0), renderer.material.color);
        // Only the renderer's own material copy changes, and the shared asset keeps a zero offset
        // and white colour.
        Assert.Equal(new Vector2(0, 0), renderer.sharedMaterial.mainTextureOffset);
        Assert.Equal(Color.white, renderer.sharedMaterial.color);
    }

    [Fact]
    public void SignUpStartsTheClientUnlessAFieldIsEmpty()
    {
        // There is no password, so the signup is refused.
        Run("signup Ann ann@mail.test");
        AssertRefused("Name, email and password are required");
        Run("signup Ann ann@mail.test secret");
        AssertClientStarted(Get("Email SignUp Screen").GetComponent<SignUP_Email>().res.body.user_id);
    }

    [Fact]
    public void LogInStartsTheClientOnlyWithTheRightPassword()
    {
        Run("signup Ann ann@mail.test secret");
        string userId = Get("Email SignUp Screen").GetComponent<SignUP_Email>().res.body.user_id;
        // The scene is rebuilt on the same backend, so the account still exists but the session
        // starts fresh.
        Example.Build(backend.address);
        Run("login ann@mail.test wrong");
        AssertRefused("Wrong email or password");
        Run("login ann@mail.test secret");
        AssertClientStarted(userId);
    }

    [Fact]
    public void StakeRequestNeedsANumberAndClosesThePanel()
    {
        Run("signup Ann ann@mail.test secret");
        // Calling Do directly lets the FormatException surface, and the panel stays open.
        Assert.Throws<FormatException>(() => Example.Do("stake ten"));
        Assert.True(Get("Stake Panel").activeSelf);
        Run("list");
        // The failed stake created no request.
        Assert.Empty(Rows());
        Run("stake 50");
        Assert.False(Get("Stake Panel").activeSelf);
    }

    [Fact]
    public void ListShowsOneRowPerPendingRequestAndReplacesThem()
    {
        // Listing twice still gives two rows, which shows that list replaces the rows instead of
        // adding to them.
        Run("signup Ann ann@mail.test secret", "stake 50", "stake 70", "list", "list");
        Assert.Equal(new[] { "Ann 50", "Ann 70" }, Rows());
    }

    [Fact]
    public void AcceptClosesThePanelAndInvitesWithTheStakingId()
    {
        // Accepting row 1 (the stake of 50) sets the local player's party invite to the staking id
        // the backend returned.
        Run("signup Ann ann@mail.test secret", "spawn", "stake 50", "stake 70", "list", "accept 1");
        Assert.False(Get("Stake Accept Panel").activeSelf);
        Assert.Equal(Get("Staking").GetComponent<PlayerStaking>().Root5.body._id, Player.localPlayer.partyInvite);
        Run("list");
        Assert.Equal(new[] { "Ann 70" }, Rows());
    }

    [Fact]
    public void RejectClosesThePanelAndRemovesTheRequest()
    {
        // Rejecting row 2 removes the stake of 70.
        Run("signup Ann ann@mail.test secret", "stake 50", "stake 70", "list", "reject 2");
        Assert.False(Get("Stake Accept Panel").activeSelf);
        Run("list");
        Assert.Equal(new[] { "Ann 50" }, Rows());
    }
}
