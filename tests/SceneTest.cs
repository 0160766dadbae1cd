using System;
using System.IO;
using UnityEngine;
using Soomla.Store;
using Soomla.Store.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene that the start builds, shared by every test: the store window and its handler are one
/// per run. Each test begins online, with the store closed and no market answer or dialog pending.
/// </summary>
public abstract class SceneTest {
	protected const string Currency = FishAssets.FISH_CURRENCY_ITEM_ID;
	protected const string OpenStore = "tap 360 640", FirstPack = "tap 300 260", Close = "tap 360 1210";
	protected static string startLog;

	static SceneTest(){
		startLog = Output(Program.BuildScene);
	}

	protected SceneTest(){
		Run("net on", "wait 4");
		SoomlaWindow.CloseWindow();
	}

	// Runs the start's commands and returns what they printed.
	protected static string Run(params string[] commands){
		return Output(delegate {
			foreach(string command in commands){
				Program.Run(command);
			}
		});
	}

	protected static string Drawn(){
		return string.Join("\n", GUI.drawn);
	}

	protected static MarketItem MarketItemOf(VirtualCurrencyPack pack){
		return ((PurchaseWithMarket)pack.PurchaseType).MarketItem;
	}

	private static string Output(Action action){
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
