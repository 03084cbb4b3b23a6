/*
 * Tests the gold-pack purchase flow in the main menu and loading a user's level over HTTP.
 * GoldPackTests raises store events by hand and checks the waiting overlay, the disabled buttons
 * and the coin total. LevelServerTests runs a small HTTP responder on a loopback socket and routes
 * the game's HTTP client through it as a proxy. It then checks the request line sent and whether
 * the level is built or the game returns to the level menu.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Soomla;
using UnityEngine;
using Xunit;

public class GoldPackTests : GameTest
{
	public GoldPackTests()
	{
		Host.Load("main_menu");
		Host.Wait(0.5f);
	}

	[Fact]
	public void AMarketPurchaseOfAPackAddsItsGold()
	{
		StoreEvents.OnMarketPurchaseStarted(SoomlaAssetsPets.GOLD_PACK_2_UM_PACK);
		Host.Wait(0.1f);
		Assert.True(Shows("Waiting...."));
		// While a purchase is pending, every drawn button is disabled.
		Assert.True(GUI.drawn.Where(r => r.kind == "Button").All(r => !r.enabled));
		StoreEvents.OnMarketPurchase(SoomlaAssetsPets.GOLD_PACK_2_UM_PACK, "token", "receipt");
		Host.Wait(0.1f);
		// The pack's value is added to the starting 1000 coins.
		Assert.Equal(1000 + SoomlaUtils.GOLD_PACK_2_VALUE, Coins);
		Assert.False(Shows("Waiting...."));
		Assert.False(Common.dialogActive);
	}

	[Fact]
	public void ACancelOrAStoreErrorClearsTheOverlayAndAddsNothing()
	{
		StoreEvents.OnMarketPurchaseStarted(SoomlaAssetsPets.GOLD_PACK_1_UM_PACK);
		StoreEvents.OnMarketPurchaseCancelled(SoomlaAssetsPets.GOLD_PACK_1_UM_PACK);
		Host.Wait(0.1f);
		Assert.False(Shows("Waiting...."));
		StoreEvents.OnMarketPurchaseStarted(SoomlaAssetsPets.GOLD_PACK_3_UM_PACK);
		StoreEvents.OnUnexpectedErrorInStore("billing unavailable");
		Host.Wait(0.1f);
		Assert.False(Shows("Waiting...."));
		Assert.False(Common.dialogActive);
		// Neither the cancel nor the store error adds any gold.
		Assert.Equal(1000, Coins);
	}
}

/// The level editor's server, played by a loopback listener that the HTTP proxy setting points at.
public class LevelServerTests : GameTest
{
	/// <summary>
	/// Port 0 lets the OS choose a free port, which the static constructor reads back for the proxy
	/// address.
	/// </summary>
	static readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
	/// <summary>
	/// Written by the server thread on each connection and read by the tests after the level
	/// request.
	/// </summary>
	static string lastRequest;

	/// <summary>
	/// Runs once for the type, so one listener and one serving thread are shared by every test in
	/// this class.
	/// </summary>
	static LevelServerTests()
	{
		server.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		// A background thread does not keep the process alive after the tests end.
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// Serves level 2's file as any level of user "tester"; anyone else gets 404.
	static void Serve()
	{
		string level = File.ReadAllText(Path.Combine(Engine.resourcesFolder, "levels/level_2.xml"));
		while(true)
		{
			using(TcpClient client = server.AcceptTcpClient())
			using(NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream);
				lastRequest = reader.ReadLine();
				// Header lines are skipped up to the blank line; any request body is never read.
				while(reader.ReadLine() != string.Empty)
				{
				}
				// Any request line containing "/tester/" gets level 2's file with 200; everything
				// else gets a 404.
				byte[] body = Encoding.UTF8.GetBytes(lastRequest.Contains("/tester/") ? level : "not found");
				string status = lastRequest.Contains("/tester/") ? "200 OK" : "404 Not Found";
				// Content-Length and Connection: close let the client know where the reply ends.
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
			}
		}
	}

	static void RaceFromServer(string user)
	{
		LevelProperties.username = user;
		Race(1);
		// Polls for up to 300 rounds of 10 ms until the scene leaves level_base or checkpoints
		// appear. Checking the scene first stops the Find call from running once the level scene
		// is gone.
		for(int i = 0; i < 300 && Scene == "level_base" && GameObject.Find("CheckPoints").transform.childCount == 0; i++)
		{
			Thread.Sleep(10);
			Engine.Step();
		}
		Engine.Step();
	}

	[Fact]
	public void AUsersLevelIsFetchedFromTheEditorsServerAndBuilt()
	{
		RaceFromServer("tester");
		Assert.Equal("GET http://secure.studio.example/tools/ppeditor/levels/tester/level_1.xml HTTP/1.1", lastRequest);
		// Level 2's file is served as level 1 here, so its 5 checkpoints and its twister are
		// expected.
		Assert.Equal(5, GameObject.Find("CheckPoints").transform.childCount);
		Assert.NotNull(GameObject.Find("TwisterPrefab"));
	}

	[Fact]
	public void AnErrorAnswerGoesBackToTheLevelMenu()
	{
		RaceFromServer("nobody");
		Assert.Contains("/nobody/level_1.xml", lastRequest);
		Assert.Equal("level_menu_3d", Scene);
	}
}
