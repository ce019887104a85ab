// The library example (issue 11): Simple GUI buttons pressed and a scrollbar dragged through a scaled SGUIRoot, and the state manager.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	// What the scene's callers print while `commands` run on the phone.
	static string[] Printed(params string[] commands)
	{
		return Printed(() => Array.ForEach(commands, c => Phone.Run(c)));
	}

	/// <summary>
	/// Console.Out is put back in finally so a failing act cannot leave output captured; lines are
	/// split on newline, empty ones dropped and the rest trimmed, which also strips any carriage
	/// return.
	/// </summary>
	internal static string[] Printed(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			act();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
	}

	[Fact]
	public void ATapPressesAButtonOnceAndAHeldButtonGoesDownHeldUp()
	{
		Game.Start("library");
		// A tap gives one button-down and the state switch from idle to running.
		Assert.Equal(new[] { "OnButtonDown switch", "OnExitState idle", "OnEnterState running" }, Printed("tap switch", "wait 0.2"));
		string[] held = Printed("press hold", "wait 0.1", "lift", "wait 0.1");
		Assert.Equal("OnButtonDown hold", held[0]);
		// Between the first and last lines, every line must be OnButtonHeld hold, however many
		// frames it was held.
		Assert.Equal(new[] { "OnButtonHeld hold" }, held.Skip(1).Take(held.Length - 2).Distinct());
		Assert.Equal("OnButtonUp hold", held.Last());
	}

	[Fact]
	public void ASwipeAlongTheScrollbarMovesItsValueWithinTheRangeLessTheThumb()
	{
		Game.Start("library");
		SGUIScrollbar bar = GameObject.Find("scrollbar").GetComponent<SGUIScrollbar>();
		Phone.Run("swipe scrollbar 100 0");
		// A 100-pixel swipe must give 100/3, about 33.333, and a far longer one must stop at 90.
		Assert.Equal(100f / 3, bar.value, 3);
		Phone.Run("swipe scrollbar 1000 0");
		Assert.Equal(90, bar.value);
	}

	[Fact]
	public void SwitchStateLeavesTheOldStateThenEntersTheNewAndTellsIt()
	{
		Game.Start("library");
		StateManager manager = GameObject.Find("states").GetComponent<StateManager>();
		BaseState idle = manager.current, running = GameObject.Find("running").GetComponent<BaseState>();
		string told = null;
		// The event is static, so the listener is removed in finally to keep it from firing in
		// later tests.
		StateManager.StateChanged listener = (previous, next) => told = previous.name + " -> " + next.name;
		StateManager.OnStateChanged += listener;
		try
		{
			BaseState left = null;
			// SwitchState must return the state it left and set the new state's manager.
			Assert.Equal(new[] { "OnExitState idle", "OnEnterState running" }, Printed(() => left = manager.SwitchState(running)));
			Assert.Same(idle, left);
			Assert.Same(manager, running.manager);
			Assert.Equal("idle -> running", told);
		}
		finally
		{
			StateManager.OnStateChanged -= listener;
		}
	}
}
