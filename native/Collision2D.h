// The native engine of Collision2D: a world of circles and rectangles in a linear quadtree,
// hit queries and grid pathfinding. SWIG reads this file (see Collision2D.i); the C# side is src/.
#pragma once
#include <functional>
#include <vector>

enum Team { Team1 = 1, Team2 = 2, Team3 = 4, Team4 = 8, Team5 = 16, Team6 = 32, Team7 = 64, Team8 = 128, All = 0xFF };
enum ObjectType { Circle, Rectangle };

struct Point { float x, y; };

// The layout of the C# struct ObjectAttribute.
struct ObjectAttribute {
	unsigned short TypeGroup, TypeMask;
	::Team Team, TeamMask;
	unsigned int Group;
	void* Exception;
	void* ExceptionSelf;
};

class Manager;
struct Shape;

class CollisionObject {
public:
	virtual ~CollisionObject();
	void SetPosX(float x);
	void SetPosY(float y);
	float GetPosX();
	float GetPosY();
	bool GetHit();
	void SetHit(bool isHit);
	Team GetTeam();
	void SetTeam(Team team);
	Team GetTeamMask();
	void SetTeamMask(Team team);
	unsigned short GetTypeGroup();
	unsigned short GetTypeMask();
	bool UseAsDotInPathfindingGrid = false;
	unsigned short PathfindingGridAttribute = 0;
	unsigned int GetGroup();
	void SetGroup(unsigned int group);
	virtual ObjectType GetObjectType() = 0;
	void* GetUserData();
	void SetUserData(void* pUserData);
	int AddRef();
	int __Release();
	int GetRefCount();
protected:
	CollisionObject(Manager* pManager, unsigned short group, unsigned short mask);
	void Moved();
private:
	friend class Manager;
	Manager* m_pManager;
	float m_x = 0, m_y = 0;
	bool m_isHit = false;
	ObjectAttribute m_attribute;
	void* m_pUserData = nullptr;
	int m_refCount = 1;
};

class ObjectCircle : public CollisionObject {
public:
	ObjectCircle(Manager* pManager, float radius, unsigned short group, unsigned short mask);
	using CollisionObject::SetPosX;
	using CollisionObject::SetPosY;
	using CollisionObject::GetPosX;
	using CollisionObject::GetPosY;
	float GetRadius();
	ObjectType GetObjectType() override;
private:
	float m_radius;
};

class ObjectRectangle : public CollisionObject {
public:
	ObjectRectangle(Manager* pManager, float width, float height, unsigned short group, unsigned short mask);
	ObjectRectangle(Manager* pManager, float width, float height, float rotation, unsigned short group, unsigned short mask);
	using CollisionObject::SetPosX;
	using CollisionObject::SetPosY;
	using CollisionObject::GetPosX;
	using CollisionObject::GetPosY;
	float GetWidth();
	float GetHeight();
	float GetRotation();
	void SetRotation(float rotation);
	ObjectType GetObjectType() override;
private:
	float m_width, m_height, m_rotation;
};

struct Collision2DHitCallBackInfo {
	CollisionObject* This = nullptr;
	CollisionObject* Target = nullptr;
	float PosX = 0, PosY = 0, NormalX = 0, NormalY = 0;
};

class Manager {
public:
	Manager(float offsetX, float offsetY, float sideLength, unsigned char layerCount);
	~Manager();
	void SetPathfindingGrid(float posX, float posY, float length, int gridEdge);
	void Calculation(bool updatePathfindingGrid);
	bool IsHitPoint(float x, float y, ObjectAttribute& attribute);
	void GetHitPoint(float x, float y, ObjectAttribute& attribute);
	bool IsHitCircle(float x, float y, float radius, ObjectAttribute& attribute);
	void GetHitCircle(float x, float y, float radius, ObjectAttribute& attribute);
	bool IsHitLine(float startx, float starty, float endx, float endy, ObjectAttribute& attribute, float targetRadius = 0);
	void GetHitLine(float startx, float starty, float endx, float endy, ObjectAttribute& attribute);
	void GetHitLine(float radius, float startx, float starty, float endx, float endy, ObjectAttribute& attribute);
	bool IsHitRectangle(float x, float y, float width, float height, float rotation, ObjectAttribute& attribute);
	void GetHitRectangle(float x, float y, float width, float height, float rotation, ObjectAttribute& attribute);
	bool GetHitCollisionObjectUserData(void** dst, int dst_length, int& outputed_length);
	int GetHitCollisionObjectCount();
	void CulcPathToTargetPosition(bool isAuto, float x, float y, float radius, ObjectAttribute& attribute, float tx, float ty, float error);
	bool GetCulcPathResult(Point* dst, int dst_length, int& outputed_length, bool& is_result_perfect);
	void CulcPathGridToTargetPosition(float startX, float startY, unsigned short type, float targetX, float targetY, float targetWidth, float targetHeight, int maxCloseNode);
	bool GetCulcPathGridResult(Point* dst, int dst_length, int& outputed_length, bool& is_result_perfect);
	bool GetPathFindingNodePositions(Point* dst, int dst_length, int& outputed_length);
	void GetUnitSpaceAroundResource(Point* dst, int dst_length, float posX, float posY, float radius, ObjectAttribute& attribute, float x, float y, float width, float height, Point* reserve, int reserve_length);
	void GetCollidableObjectsAroundResource(Point* dst, int dst_length, int& outputed_length);
private:
	friend class CollisionObject;
	void Rebuild();
	void Candidates(const Shape& shape, std::vector<CollisionObject*>& out);
	bool Query(const Shape& shape, const ObjectAttribute& attribute, std::vector<CollisionObject*>* out);
	int GridIndex(float x, float y);
	Point GridCentre(int i);
	bool Search(float sx, float sy, float tx, float ty, int maxClose, const std::function<bool(int)>& blocked,
		const std::function<bool(int)>& goal, std::vector<Point>& path, std::vector<Point>& closed);

	float m_offsetX, m_offsetY, m_side;
	int m_layers;
	bool m_dirty = true;
	std::vector<CollisionObject*> m_objects, m_hits;
	std::vector<std::vector<CollisionObject*>> m_cells;
	float m_gridX = 0, m_gridY = 0, m_gridLength = 0;
	int m_gridEdge = 0;
	std::vector<unsigned short> m_grid;
	std::vector<Point> m_path, m_gridPath, m_closed, m_blockers;
	bool m_pathPerfect = false, m_gridPathPerfect = false;
};
