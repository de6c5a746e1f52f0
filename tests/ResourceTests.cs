/*
 * Tests the resource helpers. GetUnitSpaceAroundResource fills the caller's array with free unit
 * positions around a resource rectangle, nearest to the unit first. It skips reserved points and
 * spots blocked by objects the attribute matches, and fills unused slots with NaN.
 * GetCollidableObjectsAroundResource takes no resource arguments, so it follows that call and
 * reports the blockers it met.
 */
using System.Linq;
using Collision2D;
using Xunit;

public class ResourceTests {
	[Fact]
	public void FreeSpotsAroundAResourceComeNearestFirstWithTheirBlockers() {
		using var m = new Manager(0f, 0f, 100f, 5);
		ObjectRectangle resource = m.CreateRectangle(2f, 2f, 1, 1);
		resource.PosX = 10f; resource.PosY = 10f;
		ObjectCircle standing = m.CreateCircle(0.5f, 1, 1), me = m.CreateCircle(0.5f, 1, 1);
		standing.PosX = 12f; standing.PosY = 10f;
		me.PosX = 14f; me.PosY = 10f;
		var attribute = new ObjectAttribute(1) { Exception = resource.CollisionPtr, ExceptionSelf = me.CollisionPtr };
		var spots = new Point[9];
		// The spots sit 0.5 outside the 9 to 11 edges in steps of 1. standing blocks (11.5, 9.5)
		// and (11.5, 10.5), so the nearest spots to (14, 10) become (11.5, 8.5) and (11.5, 11.5)
		// at about 2.92, then the x 10.5 pair at about 3.81.
		m.GetUnitSpaceAroundResource(spots, spots.Length, 14f, 10f, 0.5f, ref attribute, 10f, 10f, 2f, 2f, new[] { new Point(8.5f, 11.5f) }, 1);
		Assert.Equal(new[] { new Point(11.5f, 8.5f), new Point(11.5f, 11.5f), new Point(10.5f, 8.5f), new Point(10.5f, 11.5f) }, spots.Take(4));
		// A spot one unit (2 * radius) from the reserved point is still free; the reserved spot is not.
		Assert.Contains(new Point(8.5f, 10.5f), spots);
		Assert.DoesNotContain(new Point(8.5f, 11.5f), spots);

		var blockers = new Point[4];
		int count = 0;
		m.GetCollidableObjectsAroundResource(blockers, ref count);
		Assert.Equal(new[] { new Point(12f, 10f) }, blockers.Take(count));
	}

	[Fact]
	public void ResourceAsExceptionFreesItsSpotsAndMissingSpotsAreNaN() {
		using var m = new Manager(0f, 0f, 100f, 5);
		ObjectCircle resource = m.CreateCircle(1.2f, 1, 1);
		resource.PosX = 10f; resource.PosY = 10f;
		var attribute = new ObjectAttribute(1);
		var spots = new Point[16];
		int Free() => spots.Count(p => !float.IsNaN(p.x));
		// The ring holds 12 spots. The radius-1.2 circle blocks the edge spots about 1.58 away but
		// not the corners about 2.12 away, leaving 4, with (8.5, 8.5) nearest to (0, 0).
		m.GetUnitSpaceAroundResource(spots, spots.Length, 0f, 0f, 0.5f, ref attribute, 10f, 10f, 2f, 2f, new Point[0], 0);
		Assert.Equal(4, Free());
		Assert.Equal(new Point(8.5f, 8.5f), spots[0]);
		Assert.All(spots.Skip(4), p => Assert.True(float.IsNaN(p.x) && float.IsNaN(p.y)));
		attribute.Exception = resource.CollisionPtr;
		// With the resource excepted, all 12 ring spots are free.
		m.GetUnitSpaceAroundResource(spots, spots.Length, 0f, 0f, 0.5f, ref attribute, 10f, 10f, 2f, 2f, new Point[0], 0);
		Assert.Equal(12, Free());
	}
}
