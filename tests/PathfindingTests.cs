/*
 * Tests both path searches. The grid search marks cells from objects' PathfindingGridAttribute and
 * steps cell by cell. The unit search plans for a circle of given radius against colliding
 * objects. World builds a 10 by 10 grid of unit cells with a wall in column 5 (x 5 to 6) from y 0
 * up to wallHeight, marks it with attribute 1, then runs Calculation(true) so the marks exist
 * before searching. GridPath passes 0.5 offsets, which puts the returned points at cell centres,
 * and trims the array to the returned count.
 */
using System;
using System.Linq;
using Collision2D;
using Xunit;

public class PathfindingTests {
	// A world with a 10 x 10 grid of unit cells at the origin and a wall of the given height in column 5.
	static Manager World(float wallHeight, out ObjectRectangle wall) {
		var m = new Manager(0f, 0f, 100f, 5);
		m.SetPathfindingGrid(0f, 0f, 10f, 10);
		wall = m.CreateRectangle(1f, wallHeight, 1, 1);
		wall.PosX = 5.5f; wall.PosY = wallHeight / 2; wall.PathfindingGridAttribute = 1;
		m.Calculation(true);
		return m;
	}

	static Point[] GridPath(Manager m, float sx, float sy, ushort type, float tx, float ty, int maxCloseNode, out bool reached) {
		Point[] path = null;
		int count = 0;
		reached = m.GetPathGridToTargetPosition(sx, sy, type, tx, ty, 0.5f, 0.5f, maxCloseNode, ref path, ref count);
		return path.Take(count).ToArray();
	}

	static void AssertSteps(Point[] path) {
		// A step may change each coordinate by at most one cell, so moves go to one of the eight
		// neighbours.
		for (int i = 1; i < path.Length; i++)
			Assert.True(Math.Abs(path[i].x - path[i - 1].x) <= 1f && Math.Abs(path[i].y - path[i - 1].y) <= 1f);
	}

	[Fact]
	public void GridPathGoesRoundMarkedCells() {
		using Manager m = World(8f, out _);
		Point[] path = GridPath(m, 1.5f, 1.5f, 1, 8.5f, 1.5f, 1000, out bool reached);
		Assert.True(reached);
		Assert.Equal(new Point(1.5f, 1.5f), path[0]);
		Assert.Equal(new Point(8.5f, 1.5f), path[^1]);
		// A wall of height 8 marks rows 0 to 7, so the detour must cross (5.5, 8.5), the first
		// free cell in column 5.
		Assert.Contains(path, p => p.x == 5.5f && p.y == 8.5f);
		Assert.DoesNotContain(path, p => p.x == 5.5f && p.y < 8f);
		AssertSteps(path);
		// A goal cell is entered even when it is marked.
		Assert.Equal(new Point(5.5f, 4.5f), GridPath(m, 1.5f, 1.5f, 1, 5.5f, 4.5f, 1000, out reached)[^1]);
		Assert.True(reached);
	}

	[Fact]
	public void UnitPathAvoidsObjectsAndReportsClosedCells() {
		using var m = new Manager(0f, 0f, 100f, 5);
		m.SetPathfindingGrid(0f, 0f, 10f, 10);
		ObjectRectangle wall = m.CreateRectangle(1f, 6f, 1, 1);
		// The wall spans y 2 to 8. No Calculation runs, so this search reads the object itself
		// rather than grid marks.
		wall.PosX = 5.5f; wall.PosY = 5f;
		var unit = new ObjectAttribute(1);
		Point[] path = null;
		int count = 0;
		Assert.True(m.GetPathToTargetPosition(true, 2.2f, 5.5f, 0.4f, ref unit, 8.5f, 5.5f, 0.5f, ref path, ref count));
		Point[] points = path.Take(count).ToArray();
		Assert.Equal(new Point(2.2f, 5.5f), points[0]);
		Assert.Equal(new Point(8.5f, 5.5f), points[^1]);
		// Every point must leave room for the 0.4 radius, and the route must go below y 2 or above
		// y 8.
		Assert.All(points, p => Assert.False(m.IsHitCircle(p.x, p.y, 0.4f, ref unit)));
		Assert.Contains(points, p => p.y < 2f || p.y > 8f);
		m.GetPathFindingNodePositions(ref path, ref count);
		Assert.True(count >= points.Length - 1);

		Assert.True(m.GetPathToTargetPosition(true, 2.2f, 9.5f, 0.4f, ref unit, 8.5f, 9.5f, 0.5f, ref path, ref count));
		// At y 9.5 the run is clear, so only the two endpoints come back and no nodes are
		// reported.
		Assert.Equal(new[] { new Point(2.2f, 9.5f), new Point(8.5f, 9.5f) }, path.Take(count));
		m.GetPathFindingNodePositions(ref path, ref count);
		Assert.Equal(0, count);
		Assert.True(m.GetPathToTargetPosition(false, 2.2f, 9.5f, 0.4f, ref unit, 8.5f, 9.5f, 0.5f, ref path, ref count));
		// With false as the first argument, the same clear run yields 7 points instead of 2.
		Assert.Equal(7, count);
	}

	[Fact]
	public void UnreachableOrCutShortSearchEndsAtTheNearestClosedCell() {
		using Manager m = World(10f, out _);
		Point[] path = GridPath(m, 1.5f, 1.5f, 1, 8.5f, 1.5f, 1000, out bool reached);
		Assert.False(reached);
		// A wall of height 10 closes column 5 completely. The path stops at (4.5, 1.5), the
		// reached cell nearest the target, and reached is false.
		Assert.Equal(new Point(4.5f, 1.5f), path[^1]);

		path = GridPath(m, 1.5f, 1.5f, 2, 8.5f, 1.5f, 3, out reached);
		Assert.False(reached);
		// A limit of 3 closed nodes stops the search after three cells along the straight run.
		Assert.Equal(new[] { new Point(1.5f, 1.5f), new Point(2.5f, 1.5f), new Point(3.5f, 1.5f) }, path);
	}

	[Fact]
	public void DotObjectMarksOneCellAndNoDiagonalCutsPastIt() {
		using Manager m = World(1f, out _);
		ObjectCircle dot = m.CreateCircle(3f, 1, 1);
		dot.PosX = 5.5f; dot.PosY = 5.5f; dot.UseAsDotInPathfindingGrid = true; dot.PathfindingGridAttribute = 2;
		m.Calculation(true);
		// The dot has radius 3 but marks only its centre cell, so a straight 5-cell run in column
		// 4 passes beside it.
		Assert.Equal(5, GridPath(m, 4.5f, 3.5f, 2, 4.5f, 7.5f, 1000, out _).Length);
		Assert.DoesNotContain(new Point(5.5f, 5.5f), GridPath(m, 5.5f, 3.5f, 2, 5.5f, 7.5f, 1000, out _));
		Point[] path = GridPath(m, 4.5f, 5.5f, 2, 5.5f, 4.5f, 1000, out bool reached);
		Assert.True(reached);
		// The diagonal from (4.5, 5.5) to (5.5, 4.5) would cut past the marked corner, so the path
		// takes the two-step detour instead.
		Assert.Equal(new[] { new Point(4.5f, 5.5f), new Point(4.5f, 4.5f), new Point(5.5f, 4.5f) }, path);
	}

	[Fact]
	public void StartOutsideTheGridGivesNoPath() {
		using Manager m = World(8f, out _);
		Assert.Empty(GridPath(m, -1f, 1.5f, 1, 8.5f, 1.5f, 1000, out bool reached));
		Assert.False(reached);
		var unit = new ObjectAttribute(1);
		Point[] path = null;
		int count = -1;
		Assert.False(m.GetPathToTargetPosition(false, 1.5f, 11f, 0.4f, ref unit, 8.5f, 1.5f, 0.5f, ref path, ref count));
		// A start at y 11 lies outside the 0 to 10 grid, and count is reset from -1 to 0.
		Assert.Equal(0, count);
	}
}
