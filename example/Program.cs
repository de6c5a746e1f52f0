// A small game world: a player, an enemy, a wall and a crate, one collision pass, a query and a grid path.
using System;
using Collision2D;

// Bit flags, so a mask can combine them; the second one passed to CreateCircle or CreateRectangle
// is the mask of groups the object collides with.
const ushort Units = 1, Walls = 2;
using var manager = new Manager(0f, 0f, 64f, 4);

ObjectCircle player = manager.CreateCircle(1f, Units, Units | Walls);
player.PosX = 4f; player.PosY = 4f; player.MyTeam = Team.Team1;
ObjectCircle enemy = manager.CreateCircle(1.5f, Units, Units | Walls);
// The enemy overlaps the player: the centres are about 1.58 apart, less than the radii sum of 2.5.
enemy.PosX = 5.5f; enemy.PosY = 4.5f; enemy.MyTeam = Team.Team2;
ObjectRectangle wall = manager.CreateRectangle(2f, 24f, Walls, Units);
// Attribute 1 marks the wall's grid cells, so the grid path of type 1 below must go round them.
wall.PosX = 16f; wall.PosY = 12f; wall.PathfindingGridAttribute = 1;
ObjectRectangle crate = manager.CreateRectangle(2f, 2f, Walls, Units);
crate.PosX = 30f; crate.PosY = 30f; crate.Rotation = 0.5f;
foreach (CollisionObject o in new CollisionObject[] { player, enemy, wall, crate })
	Console.WriteLine($"{o.Type} at ({o.PosX}, {o.PosY}) team {o.MyTeam}");

manager.SetPathfindingGrid(0f, 0f, 32f, 16);
manager.Calculation(true);
Console.WriteLine($"after the collision pass: player hit {player.IsHit}, enemy hit {enemy.IsHit}, wall hit {wall.IsHit}, crate hit {crate.IsHit}");

// The object's team must be in Team2, so the player (Team1) is left out, though the blast overlaps
// it.
var shot = new ObjectAttribute(Units, Units | Walls, Team.Team1, Team.Team2, 0);
CollisionObject[] hits = null;
int count = 0;
// hits may start null; count tells how many leading entries are valid.
manager.GetHitCircle(5f, 4f, 3f, ref shot, ref hits, ref count);
Console.WriteLine($"the player's blast hits {count} object(s): {(count > 0 ? hits[0] == enemy ? "the enemy" : hits[0].Type.ToString() : "none")}");

Point[] path = null;
bool reached = manager.GetPathGridToTargetPosition(4f, 4f, 1, 28f, 4f, 1f, 1f, 1000, ref path, ref count);
Console.Write($"grid path round the wall (reached {reached}):");
for (int i = 0; i < count; i++) Console.Write($" ({path[i].x}, {path[i].y})");
Console.WriteLine();

foreach (CollisionObject o in new CollisionObject[] { player, enemy, wall, crate }) o.Release();
