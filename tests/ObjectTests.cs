/*
 * Checks that wrapper objects report their creation arguments and documented defaults, and that
 * every settable property reads back what was written. A fresh rectangle sits at (0, 0), unhit,
 * with Team.All for both team fields and zero group and grid attribute. Release returns 0 and
 * clears CollisionPtr. The second test covers the disposable hit-record object: it starts null and
 * zero, and holds the objects and coordinates assigned to it.
 */
using System;
using Collision2D;
using Xunit;

public class ObjectTests {
	[Fact]
	public void ObjectsKeepTheirValuesInTheNativeEngineUntilTheLastRelease() {
		using var manager = new Manager(0f, 0f, 100f, 4);
		ObjectCircle circle = manager.CreateCircle(2f, 3, 5);
		ObjectRectangle rect = manager.CreateRectangle(4f, 6f, 1, 2);
		// The type group and mask come straight from the CreateCircle arguments 3 and 5.
		Assert.Equal((ObjectType.Circle, 2f, (ushort)3, (ushort)5), (circle.Type, circle.Radius, circle.GetTypeGroup(), circle.GetTypeMask()));
		Assert.Equal((0f, 0f, false, Team.All, Team.All, 0u, false, (ushort)0), (rect.PosX, rect.PosY, rect.IsHit, rect.MyTeam, rect.TeamMask, rect.Group, rect.UseAsDotInPathfindingGrid, rect.PathfindingGridAttribute));

		rect.PosX = 10f; rect.PosY = 20f; rect.IsHit = true; rect.MyTeam = Team.Team3; rect.TeamMask = Team.Team1 | Team.Team8;
		rect.Group = 7; rect.Rotation = 0.5f; rect.UseAsDotInPathfindingGrid = true; rect.PathfindingGridAttribute = 9;
		Assert.Equal((ObjectType.Rectangle, 4f, 6f, 0.5f, 10f, 20f, true), (rect.Type, rect.Width, rect.Height, rect.Rotation, rect.PosX, rect.PosY, rect.IsHit));
		Assert.Equal((Team.Team3, Team.Team1 | Team.Team8, 7u, true, (ushort)9), (rect.MyTeam, rect.TeamMask, rect.Group, rect.UseAsDotInPathfindingGrid, rect.PathfindingGridAttribute));

		Assert.Equal(0, rect.Release());
		// Once released, the wrapper no longer holds a native pointer.
		Assert.Equal(IntPtr.Zero, rect.CollisionPtr);
		Assert.Equal(0, circle.Release());
	}

	[Fact]
	public void HitRecordStartsEmptyAndHoldsWhatIsSet() {
		using var manager = new Manager(0f, 0f, 100f, 4);
		ObjectCircle a = manager.CreateCircle(1f, 1, 1), b = manager.CreateCircle(1f, 1, 1);
		using var info = new Collision2DHitCallBackInfo();
		Assert.Equal((null, null, 0f, 0f, 0f, 0f), (info.This, info.Target, info.PosX, info.PosY, info.NormalX, info.NormalY));
		info.This = a; info.Target = b; info.PosX = 1f; info.PosY = 2f; info.NormalX = 0.6f; info.NormalY = -0.8f;
		// The objects are compared by CollisionPtr, so the record only has to return wrappers for
		// the same native objects, not the same instances.
		Assert.Equal((a.CollisionPtr, b.CollisionPtr, 1f, 2f, 0.6f, -0.8f), (info.This.CollisionPtr, info.Target.CollisionPtr, info.PosX, info.PosY, info.NormalX, info.NormalY));
		a.Release();
		b.Release();
	}
}
