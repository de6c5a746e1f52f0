/*
 * Drives the Manager's collision pass and its queries through xUnit. Each test builds its own
 * Manager, places shapes with the two helpers, then checks the IsHit flags after Calculation or
 * the results of point, circle, line and rectangle queries. `ObjectAttribute(ushort.MaxValue)`
 * serves as the filter that matches the helper-made objects. Rectangle positions are centres, so
 * the edge arithmetic in the comments works from PosX ± width / 2.
 */
using System;
using System.Linq;
using Collision2D;
using Xunit;

public class CollisionTests {
	/// <summary>
	/// Type group 1 and type mask 1 make every helper-made object collide with every other.
	/// </summary>
	static ObjectCircle Circle(Manager m, float x, float y, float r) {
		ObjectCircle c = m.CreateCircle(r, 1, 1);
		c.PosX = x; c.PosY = y;
		return c;
	}

	static ObjectRectangle Rect(Manager m, float x, float y, float w, float h, float rotation) {
		ObjectRectangle r = m.CreateRectangle(w, h, 1, 1);
		r.PosX = x; r.PosY = y; r.Rotation = rotation;
		return r;
	}

	[Fact]
	public void CalculationMarksBothObjectsOfEveryOverlappingPairThatCount() {
		using var m = new Manager(0f, 0f, 100f, 5);
		ObjectCircle a = Circle(m, 10f, 10f, 2f), b = Circle(m, 13f, 10f, 2f), lone = Circle(m, 50f, 50f, 1f);
		ObjectCircle c = Circle(m, 30f, 10f, 2f), d = Circle(m, 31f, 10f, 2f);
		// c and d overlap (centres 1 apart, radii 2) but share a non-zero Group, which is expected
		// to exclude the pair; a and b (centres 3 apart) still hit.
		c.Group = d.Group = 5;
		// The preset flag is expected to read false afterwards, so the pass recomputes IsHit
		// rather than only setting it.
		lone.IsHit = true;
		m.Calculation(false);
		Assert.Equal(new[] { true, true, false, false, false }, new[] { a, b, lone, c, d }.Select(o => o.IsHit));
	}

	[Fact]
	public void YesNoQueriesFindOverlappingObjects() {
		using var m = new Manager(0f, 0f, 100f, 5);
		Circle(m, 20f, 20f, 2f);
		var all = new ObjectAttribute(ushort.MaxValue);
		// The point (21, 21) is about 1.41 from the centre, inside radius 2; (22, 22) is about
		// 2.83, outside.
		Assert.True(m.IsHitPoint(21f, 21f, ref all));
		Assert.False(m.IsHitPoint(22f, 22f, ref all));
		Assert.True(m.IsHitCircle(24.5f, 20f, 3f, ref all));
		// The line at y 23 is 3 from the centre, beyond radius 2. With the extra 1.5 argument the
		// same line is expected to hit, so that argument widens what the line covers.
		Assert.False(m.IsHitLine(10f, 23f, 30f, 23f, ref all));
		Assert.True(m.IsHitLine(10f, 23f, 30f, 23f, ref all, 1.5f));
		// A height-3 rectangle at y 23 spans 21.5 to 24.5 and reaches the circle top at 22. At y
		// 24 it starts at 22.5 and misses.
		Assert.True(m.IsHitRectangle(20f, 23f, 1f, 3f, 0f, ref all));
		Assert.False(m.IsHitRectangle(20f, 24f, 1f, 3f, 0f, ref all));
	}

	[Fact]
	public void HitListQueriesReturnTheCreatedInstances() {
		using var m = new Manager(0f, 0f, 100f, 5);
		ObjectCircle a = Circle(m, 20f, 20f, 2f), b = Circle(m, 26f, 20f, 2f);
		var all = new ObjectAttribute(ushort.MaxValue);
		CollisionObject[] hits = null;
		// The count starts at -1 and hits starts null, so the asserts prove the call fills both.
		int count = -1;
		m.GetHitPoint(20f, 20f, ref all, ref hits, ref count);
		Assert.Equal(new CollisionObject[] { a }, hits.Take(count));
		// The query circle spans x 21.5 to 24.5, reaching a's edge at 22 and b's at 24. The result
		// order is not assumed, so the hits are sorted.
		m.GetHitCircle(23f, 20f, 1.5f, ref all, ref hits, ref count);
		Assert.Equal(2, count);
		Assert.Equal(new CollisionObject[] { a, b }, hits.Take(count).OrderBy(o => o.PosX));
		m.GetHitLine(0f, 20f, 100f, 20f, ref all, ref hits, ref count);
		Assert.Equal(2, count);
		m.GetHitRectangle(26f, 20f, 1f, 1f, ref all, ref hits, ref count);
		Assert.Same(b, hits.Take(count).Single());
		// Rotated by 90 degrees the 8 by 0.5 box covers x 22.75 to 23.25, the gap between a and b,
		// so the rotation must be applied.
		m.GetHitRectangle(23f, 20f, 8f, 0.5f, MathF.PI / 2, ref all, ref hits, ref count);
		Assert.Equal(0, count);
	}

	[Fact]
	public void AttributeRuleChecksExceptionsTypesTeamsAndGroup() {
		using var m = new Manager(0f, 0f, 100f, 5);
		// The object has type group 2, mask 4, team Team2, team mask Team1 and group 3, and a
		// mirrors it. Each variant changes one field. Naming the object as Exception or
		// ExceptionSelf, breaking either direction of the type or team check, or giving it the
		// equal group 3 all make the point miss, while group 4 still hits.
		ObjectCircle o = m.CreateCircle(1f, 2, 4);
		o.MyTeam = Team.Team2; o.TeamMask = Team.Team1; o.Group = 3;
		var a = new ObjectAttribute(4, 2, Team.Team1, Team.Team2, 0);
		bool Hit(ObjectAttribute x) => m.IsHitPoint(0f, 0f, ref x);
		Assert.Equal(new[] { true, false, false, false, false, false, false, false, true }, new[] {
			a, a with { Exception = o.CollisionPtr }, a with { ExceptionSelf = o.CollisionPtr }, a with { TypeMask = 1 },
			a with { TypeGroup = 1 }, a with { TeamMask = Team.Team3 }, a with { Team = Team.Team3 }, a with { Group = 3 },
			a with { Group = 4 } }.Select(Hit));
	}

	[Fact]
	public void RotatedShapesHitExactlyAndTouchingIsNoHit() {
		using var m = new Manager(0f, 0f, 100f, 5);
		// The 4 by 2 box is rotated 45 degrees. near lies about 2.12 along the long axis, within 2
		// + 0.5, while miss lies about 2.12 across the short axis, beyond 1 + 0.5.
		float q = MathF.PI / 4;
		ObjectRectangle r = Rect(m, 10f, 10f, 4f, 2f, q);
		ObjectCircle near = Circle(m, 11.5f, 11.5f, 0.5f), miss = Circle(m, 11.5f, 8.5f, 0.5f);
		// The diamond's left tip is at 32.3 - 1.414 = 30.886, inside the square's edge at 31. The
		// corner diamond's near edge satisfies x + y ≈ 56.81, short of the square corner's 58.
		ObjectRectangle square = Rect(m, 30f, 30f, 2f, 2f, 0f), diamond = Rect(m, 32.3f, 30f, 2f, 2f, q), corner = Rect(m, 27.7f, 27.7f, 2f, 2f, q);
		// The circle's edge at 51 meets the box's left edge at 51, which is expected to count as
		// no hit.
		ObjectCircle touching = Circle(m, 50f, 50f, 1f);
		Rect(m, 52f, 50f, 2f, 2f, 0f);
		m.Calculation(false);
		Assert.Equal(new[] { true, true, false, true, true, false, false }, new CollisionObject[] { r, near, miss, square, diamond, corner, touching }.Select(o => o.IsHit));

		var all = new ObjectAttribute(ushort.MaxValue);
		Assert.False(m.IsHitPoint(51f, 50f, ref all));
		Assert.True(m.IsHitPoint(51.01f, 50f, ref all));
		Assert.False(m.IsHitLine(53f, 40f, 53f, 60f, ref all));
		Assert.True(m.IsHitLine(52.9f, 40f, 52.9f, 60f, ref all));
		// A box whose edge lies exactly on the one at 53 does not hit. The box at 25.4 stops short
		// of the corner diamond's edge at x + y ≈ 53.99.
		Assert.False(m.IsHitRectangle(54f, 50f, 2f, 2f, 0f, ref all));
		Assert.False(m.IsHitRectangle(25.4f, 25.4f, 2f, 2f, 0f, ref all));
	}

	[Fact]
	public void QuadtreeFindsWhatTestingEveryObjectFinds() {
		// The managers differ only in the last argument. Both get identical shapes, so the tree
		// version must reproduce the flat results exactly.
		using var tree = new Manager(0f, 0f, 100f, 6);
		using var flat = new Manager(0f, 0f, 100f, 1);
		var random = new Random(7);
		float Next(float lo, float hi) => lo + (float)random.NextDouble() * (hi - lo);
		var pairs = Enumerable.Range(0, 300).Select(i => {
			// Every tenth shape can be up to 40 wide, and positions run past the 0 to 100 bounds,
			// so large and outside objects are covered. Seed 7 keeps the run repeatable.
			float x = Next(-20f, 120f), y = Next(-20f, 120f), w = Next(0.1f, i % 10 == 0 ? 40f : 4f), h = Next(0.1f, 4f), rot = Next(0f, 3f);
			return i % 2 == 0 ? ((CollisionObject)Circle(tree, x, y, w / 2), (CollisionObject)Circle(flat, x, y, w / 2))
				: (Rect(tree, x, y, w, h, rot), Rect(flat, x, y, w, h, rot));
		}).ToArray();
		tree.Calculation(false);
		flat.Calculation(false);
		Assert.Equal(pairs.Select(p => p.Item2.IsHit), pairs.Select(p => p.Item1.IsHit));
		// This and the later check on found keep the comparison from passing on empty results.
		Assert.Contains(pairs, p => p.Item1.IsHit);

		var all = new ObjectAttribute(ushort.MaxValue);
		int found = 0;
		for (int i = 0; i < 100; i++) {
			float x = Next(-20f, 120f), y = Next(-20f, 120f), x2 = Next(-20f, 120f), s = Next(0.1f, 10f);
			int[] Query(Manager m) {
				CollisionObject[] hits = null;
				int count = 0;
				switch (i % 3) {
					case 0: m.GetHitCircle(x, y, s, ref all, ref hits, ref count); break;
					case 1: m.GetHitLine(x, y, x2, y + s, ref all, ref hits, ref count); break;
					default: m.GetHitRectangle(x, y, s, 2f * s, x2, ref all, ref hits, ref count); break;
				}
				// Each hit is mapped to the index of its pair, so results from both managers
				// compare as sorted index lists.
				return hits.Take(count).Select(o => Array.FindIndex(pairs, p => p.Item1 == o || p.Item2 == o)).OrderBy(k => k).ToArray();
			}
			int[] expected = Query(flat);
			found += expected.Length;
			Assert.Equal(expected, Query(tree));
		}
		Assert.True(found > 0);
	}

	[Fact]
	public void CreatedObjectIsFoundAndReleasedObjectIsNot() {
		using var m = new Manager(0f, 0f, 100f, 5);
		var all = new ObjectAttribute(ushort.MaxValue);
		ObjectCircle b = Circle(m, 1.5f, 0f, 1f);
		// b spans x 0.5 to 2.5, so -0.5 is clear until a appears at the default (0, 0). a becomes
		// visible to queries without a Calculation call.
		Assert.False(m.IsHitPoint(-0.5f, 0f, ref all));
		ObjectCircle a = m.CreateCircle(1f, 1, 1);
		Assert.True(m.IsHitPoint(-0.5f, 0f, ref all));
		Assert.Equal(0, a.Release());
		Assert.False(m.IsHitPoint(-0.5f, 0f, ref all));
		// After its release a no longer takes part in the pass, so b, which a had overlapped,
		// stays unhit.
		m.Calculation(false);
		Assert.False(b.IsHit);
	}
}
