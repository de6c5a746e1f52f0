#include "Collision2D.h"
#include <algorithm>
#include <climits>
#include <cmath>
#include <queue>

// A query or object shape: a segment from a to b widened by r (a point or circle when a == b), or a
// box centred at a with half sides hw, hh and the cosine c and sine s of its rotation.
struct Shape {
	bool box;
	Point a, b;
	float r, hw, hh, c, s;
};

static Shape Capsule(float ax, float ay, float bx, float by, float r) {
	return { false, { ax, ay }, { bx, by }, r, 0, 0, 1, 0 };
}

static Shape Box(float x, float y, float width, float height, float rotation) {
	return { true, { x, y }, { x, y }, 0, width / 2, height / 2, std::cos(rotation), std::sin(rotation) };
}

static Shape ShapeOf(CollisionObject* o) {
	if (o->GetObjectType() == Circle)
		return Capsule(o->GetPosX(), o->GetPosY(), o->GetPosX(), o->GetPosY(), static_cast<ObjectCircle*>(o)->GetRadius());
	ObjectRectangle* r = static_cast<ObjectRectangle*>(o);
	return Box(o->GetPosX(), o->GetPosY(), r->GetWidth(), r->GetHeight(), r->GetRotation());
}

// The bounding box of a shape: min x, min y, max x, max y.
static void Bounds(const Shape& s, float b[4]) {
	float ex = s.r + std::abs(s.c) * s.hw + std::abs(s.s) * s.hh, ey = s.r + std::abs(s.s) * s.hw + std::abs(s.c) * s.hh;
	b[0] = std::min(s.a.x, s.b.x) - ex;
	b[1] = std::min(s.a.y, s.b.y) - ey;
	b[2] = std::max(s.a.x, s.b.x) + ex;
	b[3] = std::max(s.a.y, s.b.y) + ey;
}

static float SegmentDistance2(Point a, Point b, Point p) {
	float dx = b.x - a.x, dy = b.y - a.y, len2 = dx * dx + dy * dy;
	float t = len2 > 0 ? std::clamp(((p.x - a.x) * dx + (p.y - a.y) * dy) / len2, 0.f, 1.f) : 0.f;
	float ex = a.x + t * dx - p.x, ey = a.y + t * dy - p.y;
	return ex * ex + ey * ey;
}

static Point ToBox(const Shape& box, Point p) {
	float dx = p.x - box.a.x, dy = p.y - box.a.y;
	return { dx * box.c + dy * box.s, -dx * box.s + dy * box.c };
}

static float BoxDistance2(const Shape& box, Point local) {
	float dx = std::max(std::abs(local.x) - box.hw, 0.f), dy = std::max(std::abs(local.y) - box.hh, 0.f);
	return dx * dx + dy * dy;
}

// Whether the segment a-b (in the box's frame) passes through the box's inside, edges excluded.
static bool SegmentEntersBox(const Shape& box, Point a, Point b) {
	float t0 = 0, t1 = 1, p[2] = { a.x, a.y }, d[2] = { b.x - a.x, b.y - a.y }, h[2] = { box.hw, box.hh };
	for (int k = 0; k < 2; k++) {
		if (d[k] == 0) {
			if (!(std::abs(p[k]) < h[k])) return false;
			continue;
		}
		float ta = (-h[k] - p[k]) / d[k], tb = (h[k] - p[k]) / d[k];
		t0 = std::max(t0, std::min(ta, tb));
		t1 = std::min(t1, std::max(ta, tb));
	}
	return t0 < t1;
}

static bool CapsuleBox(const Shape& cap, const Shape& box) {
	Point a = ToBox(box, cap.a), b = ToBox(box, cap.b);
	if (SegmentEntersBox(box, a, b)) return true;
	float r2 = cap.r * cap.r;
	if (BoxDistance2(box, a) < r2 || BoxDistance2(box, b) < r2) return true;
	for (int i = 0; i < 4; i++)
		if (SegmentDistance2(a, b, { i & 1 ? box.hw : -box.hw, i & 2 ? box.hh : -box.hh }) < r2) return true;
	return false;
}

static bool BoxBox(const Shape& p, const Shape& q) {
	Point corners[2][4];
	const Shape* boxes[2] = { &p, &q };
	for (int n = 0; n < 2; n++)
		for (int i = 0; i < 4; i++) {
			const Shape& b = *boxes[n];
			float u = i & 1 ? b.hw : -b.hw, v = i & 2 ? b.hh : -b.hh;
			corners[n][i] = { b.a.x + u * b.c - v * b.s, b.a.y + u * b.s + v * b.c };
		}
	for (int n = 0; n < 4; n++) {
		const Shape& b = *boxes[n / 2];
		float ax = n & 1 ? -b.s : b.c, ay = n & 1 ? b.c : b.s, lo[2] = { INFINITY, INFINITY }, hi[2] = { -INFINITY, -INFINITY };
		for (int k = 0; k < 2; k++)
			for (Point c : corners[k]) {
				float d = c.x * ax + c.y * ay;
				lo[k] = std::min(lo[k], d);
				hi[k] = std::max(hi[k], d);
			}
		if (hi[0] <= lo[1] || hi[1] <= lo[0]) return false;
	}
	return true;
}

// Whether shape s overlaps t, an object's shape (a circle is a point capsule); touching is no hit.
static bool Overlap(const Shape& s, const Shape& t) {
	if (s.box && t.box) return BoxBox(s, t);
	if (s.box || t.box) return s.box ? CapsuleBox(t, s) : CapsuleBox(s, t);
	float r = s.r + t.r;
	return SegmentDistance2(s.a, s.b, t.a) < r * r;
}

static bool Counts(CollisionObject* o, const ObjectAttribute& a) {
	return o != a.Exception && o != a.ExceptionSelf
		&& (o->GetTypeGroup() & a.TypeMask) != 0 && (a.TypeGroup & o->GetTypeMask()) != 0
		&& (o->GetTeam() & a.TeamMask) != 0 && (a.Team & o->GetTeamMask()) != 0
		&& (a.Group == 0 || o->GetGroup() != a.Group);
}

// The cell of v in a row of n cells of the square, clamped to the row.
static int Cell(float v, float offset, float side, int n) {
	float f = std::floor((v - offset) * n / side);
	return f < 0 ? 0 : f >= n ? n - 1 : (int)f;
}

// The cells of an n x n split of a square that the bounding box b meets: first x, first y, last x, last y.
static void CellRange(const float b[4], float offsetX, float offsetY, float side, int n, int c[4]) {
	c[0] = Cell(b[0], offsetX, side, n);
	c[1] = Cell(b[1], offsetY, side, n);
	c[2] = Cell(b[2], offsetX, side, n);
	c[3] = Cell(b[3], offsetY, side, n);
}

template <class T> static bool CopyOut(const std::vector<T>& src, T* dst, int dst_length, int& outputed_length) {
	outputed_length = std::min((int)src.size(), dst_length);
	std::copy(src.begin(), src.begin() + outputed_length, dst);
	return (int)src.size() <= dst_length;
}

// ---- Objects

CollisionObject::CollisionObject(Manager* pManager, unsigned short group, unsigned short mask)
	: m_pManager(pManager), m_attribute{ group, mask, All, All, 0, nullptr, nullptr } {
	pManager->m_objects.push_back(this);
	Moved();
}

CollisionObject::~CollisionObject() {
	if (!m_pManager) return;
	std::erase(m_pManager->m_objects, this);
	std::erase(m_pManager->m_hits, this);
	Moved();
}

void CollisionObject::Moved() {
	if (m_pManager) m_pManager->m_dirty = true;
}

void CollisionObject::SetPosX(float x) { m_x = x; Moved(); }
void CollisionObject::SetPosY(float y) { m_y = y; Moved(); }
float CollisionObject::GetPosX() { return m_x; }
float CollisionObject::GetPosY() { return m_y; }
bool CollisionObject::GetHit() { return m_isHit; }
void CollisionObject::SetHit(bool isHit) { m_isHit = isHit; }
Team CollisionObject::GetTeam() { return m_attribute.Team; }
void CollisionObject::SetTeam(Team team) { m_attribute.Team = team; }
Team CollisionObject::GetTeamMask() { return m_attribute.TeamMask; }
void CollisionObject::SetTeamMask(Team team) { m_attribute.TeamMask = team; }
unsigned short CollisionObject::GetTypeGroup() { return m_attribute.TypeGroup; }
unsigned short CollisionObject::GetTypeMask() { return m_attribute.TypeMask; }
unsigned int CollisionObject::GetGroup() { return m_attribute.Group; }
void CollisionObject::SetGroup(unsigned int group) { m_attribute.Group = group; }
void* CollisionObject::GetUserData() { return m_pUserData; }
void CollisionObject::SetUserData(void* pUserData) { m_pUserData = pUserData; }
int CollisionObject::AddRef() { return ++m_refCount; }
int CollisionObject::GetRefCount() { return m_refCount; }

int CollisionObject::__Release() {
	int count = --m_refCount;
	if (count == 0) delete this;
	return count;
}

ObjectCircle::ObjectCircle(Manager* pManager, float radius, unsigned short group, unsigned short mask)
	: CollisionObject(pManager, group, mask), m_radius(radius) {}
float ObjectCircle::GetRadius() { return m_radius; }
ObjectType ObjectCircle::GetObjectType() { return Circle; }

ObjectRectangle::ObjectRectangle(Manager* pManager, float width, float height, unsigned short group, unsigned short mask)
	: ObjectRectangle(pManager, width, height, 0, group, mask) {}
ObjectRectangle::ObjectRectangle(Manager* pManager, float width, float height, float rotation, unsigned short group, unsigned short mask)
	: CollisionObject(pManager, group, mask), m_width(width), m_height(height), m_rotation(rotation) {}
float ObjectRectangle::GetWidth() { return m_width; }
float ObjectRectangle::GetHeight() { return m_height; }
float ObjectRectangle::GetRotation() { return m_rotation; }
void ObjectRectangle::SetRotation(float rotation) { m_rotation = rotation; Moved(); }
ObjectType ObjectRectangle::GetObjectType() { return Rectangle; }

// ---- The world: level k of the linear quadtree has 2^k x 2^k cells, stored after the levels above.

Manager::Manager(float offsetX, float offsetY, float sideLength, unsigned char layerCount)
	: m_offsetX(offsetX), m_offsetY(offsetY), m_side(sideLength), m_layers(layerCount),
	  m_cells(((1 << 2 * layerCount) - 1) / 3) {}

Manager::~Manager() {
	for (CollisionObject* o : m_objects) o->m_pManager = nullptr;
}

void Manager::Rebuild() {
	if (!m_dirty) return;
	m_dirty = false;
	for (auto& cell : m_cells) cell.clear();
	for (CollisionObject* o : m_objects) {
		float b[4];
		Bounds(ShapeOf(o), b);
		int level = 0, index = 0;
		if (b[0] >= m_offsetX && b[1] >= m_offsetY && b[2] <= m_offsetX + m_side && b[3] <= m_offsetY + m_side)
			for (int k = m_layers - 1; k > 0; k--) {
				int n = 1 << k, c[4];
				CellRange(b, m_offsetX, m_offsetY, m_side, n, c);
				if (c[0] == c[2] && c[1] == c[3]) {
					level = k;
					index = c[1] * n + c[0];
					break;
				}
			}
		m_cells[((1 << 2 * level) - 1) / 3 + index].push_back(o);
	}
}

void Manager::Candidates(const Shape& shape, std::vector<CollisionObject*>& out) {
	Rebuild();
	out.clear();
	float b[4];
	Bounds(shape, b);
	for (int k = 0; k < m_layers; k++) {
		int n = 1 << k, base = ((1 << 2 * k) - 1) / 3, c[4];
		CellRange(b, m_offsetX, m_offsetY, m_side, n, c);
		for (int y = c[1]; y <= c[3]; y++)
			for (int x = c[0]; x <= c[2]; x++) {
				const auto& cell = m_cells[base + y * n + x];
				out.insert(out.end(), cell.begin(), cell.end());
			}
	}
}

// Without out, whether any counted object overlaps the shape; with it, every such object.
bool Manager::Query(const Shape& shape, const ObjectAttribute& attribute, std::vector<CollisionObject*>* out) {
	std::vector<CollisionObject*> near;
	Candidates(shape, near);
	if (out) out->clear();
	for (CollisionObject* o : near)
		if (Counts(o, attribute) && Overlap(shape, ShapeOf(o))) {
			if (!out) return true;
			out->push_back(o);
		}
	return out && !out->empty();
}

void Manager::Calculation(bool updatePathfindingGrid) {
	std::vector<CollisionObject*> near;
	for (CollisionObject* o : m_objects) o->m_isHit = false;
	for (CollisionObject* o : m_objects) {
		Shape s = ShapeOf(o);
		Candidates(s, near);
		for (CollisionObject* p : near)
			if (std::less<>()(o, p) && Counts(p, o->m_attribute) && Counts(o, p->m_attribute) && Overlap(s, ShapeOf(p)))
				o->m_isHit = p->m_isHit = true;
	}
	if (!updatePathfindingGrid || m_gridEdge <= 0) return;
	std::fill(m_grid.begin(), m_grid.end(), 0);
	for (CollisionObject* o : m_objects) {
		if (!o->PathfindingGridAttribute) continue;
		if (o->UseAsDotInPathfindingGrid) {
			int i = GridIndex(o->m_x, o->m_y);
			if (i >= 0) m_grid[i] |= o->PathfindingGridAttribute;
			continue;
		}
		float b[4], cell = m_gridLength / m_gridEdge;
		int c[4];
		Shape s = ShapeOf(o);
		Bounds(s, b);
		CellRange(b, m_gridX, m_gridY, m_gridLength, m_gridEdge, c);
		for (int y = c[1]; y <= c[3]; y++)
			for (int x = c[0]; x <= c[2]; x++) {
				int i = y * m_gridEdge + x;
				Point centre = GridCentre(i);
				if (Overlap(Box(centre.x, centre.y, cell, cell, 0), s)) m_grid[i] |= o->PathfindingGridAttribute;
			}
	}
}

bool Manager::IsHitPoint(float x, float y, ObjectAttribute& attribute) {
	return Query(Capsule(x, y, x, y, 0), attribute, nullptr);
}

void Manager::GetHitPoint(float x, float y, ObjectAttribute& attribute) {
	Query(Capsule(x, y, x, y, 0), attribute, &m_hits);
}

bool Manager::IsHitCircle(float x, float y, float radius, ObjectAttribute& attribute) {
	return Query(Capsule(x, y, x, y, radius), attribute, nullptr);
}

void Manager::GetHitCircle(float x, float y, float radius, ObjectAttribute& attribute) {
	Query(Capsule(x, y, x, y, radius), attribute, &m_hits);
}

bool Manager::IsHitLine(float startx, float starty, float endx, float endy, ObjectAttribute& attribute, float targetRadius) {
	return Query(Capsule(startx, starty, endx, endy, targetRadius), attribute, nullptr);
}

void Manager::GetHitLine(float startx, float starty, float endx, float endy, ObjectAttribute& attribute) {
	GetHitLine(0, startx, starty, endx, endy, attribute);
}

void Manager::GetHitLine(float radius, float startx, float starty, float endx, float endy, ObjectAttribute& attribute) {
	Query(Capsule(startx, starty, endx, endy, radius), attribute, &m_hits);
}

bool Manager::IsHitRectangle(float x, float y, float width, float height, float rotation, ObjectAttribute& attribute) {
	return Query(Box(x, y, width, height, rotation), attribute, nullptr);
}

void Manager::GetHitRectangle(float x, float y, float width, float height, float rotation, ObjectAttribute& attribute) {
	Query(Box(x, y, width, height, rotation), attribute, &m_hits);
}

bool Manager::GetHitCollisionObjectUserData(void** dst, int dst_length, int& outputed_length) {
	std::vector<void*> userData;
	for (CollisionObject* o : m_hits) userData.push_back(o->m_pUserData);
	return CopyOut(userData, dst, dst_length, outputed_length);
}

int Manager::GetHitCollisionObjectCount() {
	return (int)m_hits.size();
}

// ---- Pathfinding grid

void Manager::SetPathfindingGrid(float posX, float posY, float length, int gridEdge) {
	m_gridX = posX;
	m_gridY = posY;
	m_gridLength = length;
	m_gridEdge = gridEdge;
	m_grid.assign(gridEdge * gridEdge, 0);
}

int Manager::GridIndex(float x, float y) {
	if (m_gridEdge <= 0 || !(x >= m_gridX && y >= m_gridY && x < m_gridX + m_gridLength && y < m_gridY + m_gridLength)) return -1;
	return Cell(y, m_gridY, m_gridLength, m_gridEdge) * m_gridEdge + Cell(x, m_gridX, m_gridLength, m_gridEdge);
}

Point Manager::GridCentre(int i) {
	float cell = m_gridLength / m_gridEdge;
	return { m_gridX + (i % m_gridEdge + 0.5f) * cell, m_gridY + (i / m_gridEdge + 0.5f) * cell };
}

// A* from the cell holding (sx, sy) to a goal cell, closing at most maxClose cells. Fills path with
// the centres of the path's cells, start first, and closed with those of the closed cells in order.
// Without a goal reached it returns false and the path leads to the closed cell nearest (tx, ty).
bool Manager::Search(float sx, float sy, float tx, float ty, int maxClose, const std::function<bool(int)>& blocked,
	const std::function<bool(int)>& goal, std::vector<Point>& path, std::vector<Point>& closed) {
	path.clear();
	closed.clear();
	int start = GridIndex(sx, sy), n = m_gridEdge;
	if (start < 0) return false;
	auto distance = [&](int i) { Point c = GridCentre(i); return std::hypot(c.x - tx, c.y - ty); };
	float cell = m_gridLength / n;
	std::vector<float> cost(n * n, INFINITY);
	std::vector<int> parent(n * n, -1);
	std::vector<bool> done(n * n, false);
	std::vector<signed char> known(n * n, -1);
	auto isBlocked = [&](int j) {
		if (known[j] < 0) known[j] = blocked(j);
		return known[j] == 1;
	};
	std::priority_queue<std::pair<float, int>, std::vector<std::pair<float, int>>, std::greater<>> open;
	cost[start] = 0;
	open.push({ distance(start) / cell, start });
	int best = start;
	float bestDistance = distance(start);
	bool perfect = false;
	while (!open.empty()) {
		int i = open.top().second;
		open.pop();
		if (done[i]) continue;
		done[i] = true;
		closed.push_back(GridCentre(i));
		if (goal(i)) {
			best = i;
			perfect = true;
			break;
		}
		if (float d = distance(i); d < bestDistance) {
			best = i;
			bestDistance = d;
		}
		if ((int)closed.size() >= maxClose) break;
		int x = i % n, y = i / n;
		for (int dy = -1; dy <= 1; dy++)
			for (int dx = -1; dx <= 1; dx++) {
				int nx = x + dx, ny = y + dy, j = ny * n + nx;
				if ((!dx && !dy) || nx < 0 || ny < 0 || nx >= n || ny >= n || done[j] || isBlocked(j)) continue;
				if (dx && dy && (isBlocked(y * n + nx) || isBlocked(ny * n + x))) continue;
				float c = cost[i] + (dx && dy ? (float)M_SQRT2 : 1.f);
				if (c < cost[j]) {
					cost[j] = c;
					parent[j] = i;
					open.push({ c + distance(j) / cell, j });
				}
			}
	}
	for (int i = best; i >= 0; i = parent[i]) path.push_back(GridCentre(i));
	std::reverse(path.begin(), path.end());
	return perfect;
}

void Manager::CulcPathGridToTargetPosition(float startX, float startY, unsigned short type, float targetX, float targetY, float targetWidth, float targetHeight, int maxCloseNode) {
	float half = m_gridLength / m_gridEdge / 2;
	auto goal = [&](int i) {
		Point c = GridCentre(i);
		return std::abs(c.x - targetX) <= targetWidth / 2 + half && std::abs(c.y - targetY) <= targetHeight / 2 + half;
	};
	auto blocked = [&](int i) { return (m_grid[i] & type) != 0 && !goal(i); };
	std::vector<Point> closed;
	m_gridPathPerfect = Search(startX, startY, targetX, targetY, maxCloseNode, blocked, goal, m_gridPath, closed);
}

void Manager::CulcPathToTargetPosition(bool isAuto, float x, float y, float radius, ObjectAttribute& attribute, float tx, float ty, float error) {
	if (isAuto && !IsHitLine(x, y, tx, ty, attribute, radius)) {
		m_path = { { x, y }, { tx, ty } };
		m_closed.clear();
		m_pathPerfect = true;
		return;
	}
	auto blocked = [&](int i) { Point c = GridCentre(i); return IsHitCircle(c.x, c.y, radius, attribute); };
	auto goal = [&](int i) { Point c = GridCentre(i); return std::hypot(c.x - tx, c.y - ty) <= error; };
	m_pathPerfect = Search(x, y, tx, ty, INT_MAX, blocked, goal, m_path, m_closed);
	if (!m_path.empty()) m_path[0] = { x, y };
}

bool Manager::GetCulcPathResult(Point* dst, int dst_length, int& outputed_length, bool& is_result_perfect) {
	is_result_perfect = m_pathPerfect;
	return CopyOut(m_path, dst, dst_length, outputed_length);
}

bool Manager::GetCulcPathGridResult(Point* dst, int dst_length, int& outputed_length, bool& is_result_perfect) {
	is_result_perfect = m_gridPathPerfect;
	return CopyOut(m_gridPath, dst, dst_length, outputed_length);
}

bool Manager::GetPathFindingNodePositions(Point* dst, int dst_length, int& outputed_length) {
	return CopyOut(m_closed, dst, dst_length, outputed_length);
}

// ---- Around a resource

void Manager::GetUnitSpaceAroundResource(Point* dst, int dst_length, float posX, float posY, float radius, ObjectAttribute& attribute, float x, float y, float width, float height, Point* reserve, int reserve_length) {
	float w = width + 2 * radius, h = height + 2 * radius, left = x - w / 2, bottom = y - h / 2;
	std::vector<Point> spots;
	std::vector<CollisionObject*> hits, blockers;
	m_blockers.clear();
	for (int i = 0; i * 2 * radius < 2 * (w + h); i++) {
		float s = i * 2 * radius;
		Point p = s < w ? Point{ left + s, bottom }
			: s < w + h ? Point{ left + w, bottom + s - w }
			: s < 2 * w + h ? Point{ left + w - (s - w - h), bottom + h }
			: Point{ left, bottom + h - (s - 2 * w - h) };
		bool free = !Query(Capsule(p.x, p.y, p.x, p.y, radius), attribute, &hits);
		for (CollisionObject* o : hits)
			if (std::find(blockers.begin(), blockers.end(), o) == blockers.end()) {
				blockers.push_back(o);
				m_blockers.push_back({ o->m_x, o->m_y });
			}
		for (int k = 0; free && k < reserve_length; k++)
			free = std::hypot(reserve[k].x - p.x, reserve[k].y - p.y) >= 2 * radius;
		if (free) spots.push_back(p);
	}
	std::stable_sort(spots.begin(), spots.end(), [&](Point a, Point b) {
		return std::hypot(a.x - posX, a.y - posY) < std::hypot(b.x - posX, b.y - posY);
	});
	for (int i = 0; i < dst_length; i++) dst[i] = i < (int)spots.size() ? spots[i] : Point{ NAN, NAN };
}

void Manager::GetCollidableObjectsAroundResource(Point* dst, int dst_length, int& outputed_length) {
	CopyOut(m_blockers, dst, dst_length, outputed_length);
}
