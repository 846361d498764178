/*
 * Tests Step.safe for each special type and its timers, and when a break step breaks, driving a
 * bare Step through Stepped, UnStepped and LeUpdate.
 */
using Xunit;

namespace Hop.Tests
{
	public class StepTests
	{
		[Theory]
		[InlineData(Level.Special.None, true, 0f, 0f, true)]
		[InlineData(Level.Special.None, false, 0.5f, 0.5f, false)]
		[InlineData(Level.Special.Spike, true, 0.5f, 0.5f, false)]
		[InlineData(Level.Special.Break, true, 0.5f, 0.5f, true)]
		[InlineData(Level.Special.Phase, true, 0.5f, 0.95f, true)]
		[InlineData(Level.Special.Phase, true, 0.1f, 0f, false)]
		[InlineData(Level.Special.Phase, true, 0.9f, 0f, false)]
		[InlineData(Level.Special.Trap, true, 0f, 0.95f, false)]
		[InlineData(Level.Special.Trap, true, 0.1f, 0.5f, true)]
		[InlineData(Level.Special.Trap, true, 0.1f, 1.5f, true)]
		public void SafeBySpecialAndItsCycle(Level.Special special, bool solid, float phase, float trap, bool safe)
		{
			// From the rows: a non-solid plain step is unsafe, and a spike is unsafe. A phase step
			// is safe at phase 0.5 but not at 0.1 or 0.9. A trap is unsafe at trap 0.95 with phase
			// 0, yet safe at 0.5 and 1.5 with phase 0.1.
			Assert.Equal(safe, new Step(0) { special = special, solid = solid, timePhase = phase, timeTrap = trap }.safe);
		}

		// Only a break step breaks, more than a quarter second after it was stepped on.
		[Theory]
		[InlineData(Level.Special.None)]
		[InlineData(Level.Special.Spike)]
		[InlineData(Level.Special.Break)]
		[InlineData(Level.Special.Phase)]
		[InlineData(Level.Special.Trap)]
		public void BrokenAfterAQuarterSecondOnABreakStep(Level.Special special)
		{
			Fresh.Save();
			Step s = new Step(0) { special = special, solid = true };
			// A full second passing before Stepped breaks nothing, because the time only counts
			// from the step onward.
			s.LeUpdate(1f);
			Assert.False(s.broken);
			s.Stepped();
			// Exactly 0.25 s after Stepped the step still holds, and 0.26 s breaks it, so the
			// limit is strictly more than a quarter second.
			s.LeUpdate(0.25f);
			Assert.False(s.broken);
			s.LeUpdate(0.01f);
			Assert.Equal(special == Level.Special.Break, s.broken);
		}

		// Hopping off a break step breaks it on its next update.
		[Fact]
		public void LeavingABreakStepBreaksIt()
		{
			Fresh.Save();
			Step s = new Step(0) { special = Level.Special.Break, solid = true };
			s.Stepped();
			s.LeUpdate(0.05f);
			// UnStepped alone breaks nothing; the break shows on the next LeUpdate, here after
			// only 0.06 s in all.
			s.UnStepped();
			Assert.False(s.broken);
			s.LeUpdate(0.01f);
			Assert.True(s.broken);
		}
	}
}
