/*
 * Wraps a native 2D collision and pathfinding library in managed classes that hold native pointers
 * and forward every call through Collision2DPINVOKE. Manager creates circle and rectangle objects,
 * answers hit tests for points, circles, lines and rectangles, and computes paths. Query results
 * are copied into fixed-size scratch arrays owned by the Manager and handed back with a count.
 * Each shape made by Manager is tied to its managed wrapper by a GCHandle stored as native user
 * data, so hit queries can turn native results back into the same wrapper objects;
 * CollisionObject.Release frees that handle on the last reference. Every wrapper keeps a pointer
 * and an ownership flag, and Dispose deletes the native object only when the flag is set.
 */
namespace Collision2D {
	using System; 
	using System.Runtime.InteropServices; 

	/// <summary>
	/// Owns the native manager made by the public constructor. Its scratch buffers are reused by
	/// every query, so a result array returned by one call is overwritten by the next call that
	/// uses the same buffer.
	/// </summary>
	public class Manager : IDisposable {
		/// <summary>
		/// HandleRef pairs the native pointer with this wrapper, which keeps the Manager reachable
		/// for the length of each native call; Dispose sets it to zero.
		/// </summary>
		private HandleRef swigCPtr;
		/// <summary>
		/// True when this wrapper must delete the native manager on Dispose.
		/// </summary>
		protected bool swigCMemOwn;
		/// <summary>
		/// Receives the user-data pointers of hit objects; its length is passed to native code as
		/// the capacity.
		/// </summary>
		private IntPtr[] m_temp_intptrs = new IntPtr[4096];
		/// <summary>
		/// Handed out as the result array of every GetHit* call; entries past the returned count
		/// may still hold wrappers from an earlier query.
		/// </summary>
		private CollisionObject[] m_temp_objects = new CollisionObject[4096];
		/// <summary>
		/// Shared by GetPathToTargetPosition and GetPathFindingNodePositions, so each of those
		/// calls overwrites the other's result.
		/// </summary>
		private Point[] m_temp_points = new Point[4096];
		/// <summary>
		/// Kept apart for grid paths, so a grid result survives later calls to the other two path
		/// methods.
		/// </summary>
		private Point[] m_temp_points2 = new Point[4096];

		/// <summary>
		/// Makes the native circle, then allocates a normal GCHandle to the wrapper and stores it
		/// as native user data; that keeps the wrapper alive and lets hit queries map native
		/// results back to it. DisconnectOwn then clears ownership, so neither Dispose nor the
		/// finalizer deletes the native circle; Release ends its life and frees the handle.
		/// </summary>
		public ObjectCircle CreateCircle(float radius, ushort typegroup, ushort typemask) {

			ObjectCircle pCircle = new ObjectCircle(this, radius, typegroup, typemask);
			IntPtr pUserData = (IntPtr)GCHandle.Alloc(pCircle);
			pCircle.SetUserData(pUserData);
			pCircle.DisconnectOwn();
			return pCircle;
		}
		/// <summary>
		/// Same steps as CreateCircle, using the rectangle constructor without rotation.
		/// </summary>
		public ObjectRectangle CreateRectangle(float width, float height, ushort typegroup, ushort typemask) {

			ObjectRectangle pRect = new ObjectRectangle(this, width, height, typegroup, typemask);
			IntPtr pUserData = (IntPtr)GCHandle.Alloc(pRect);
			pRect.SetUserData(pUserData);
			pRect.DisconnectOwn();
			return pRect;
		}

		/// <summary>
		/// Runs the native point query, reads the user data of each hit and turns it back into its
		/// wrapper through GCHandle.FromIntPtr. collisionArray becomes m_temp_objects itself, not a
		/// copy: if the query finds 3 hits, count is 3, indexes 0 to 2 are filled, and later
		/// indexes keep older entries.
		/// </summary>
		public void GetHitPoint(float x, float y, ref ObjectAttribute attribute, ref CollisionObject[] collisionArray, ref int count){
			GetHitPoint(x, y, ref attribute);
			this.GetHitCollisionObjectUserData(m_temp_intptrs, m_temp_intptrs.Length, ref count);
			collisionArray = m_temp_objects;
			for(int i = 0; i < count; i++){
				collisionArray[i] = (CollisionObject)GCHandle.FromIntPtr(m_temp_intptrs[i]).Target;
			}
		}
		/// <summary>
		/// Same three steps as the point query, over a circular area.
		/// </summary>
		public void GetHitCircle(float x, float y, float radius, ref ObjectAttribute attribute, ref CollisionObject[] collisionArray, ref int count){
			GetHitCircle(x, y, radius, ref attribute);
			this.GetHitCollisionObjectUserData(m_temp_intptrs, m_temp_intptrs.Length, ref count);
			collisionArray = m_temp_objects;
			for(int i = 0; i < count; i++){
				collisionArray[i] = (CollisionObject)GCHandle.FromIntPtr(m_temp_intptrs[i]).Target;
			}
		}
		/// <summary>
		/// Same three steps as the point query, along the segment from start to end.
		/// </summary>
		public void GetHitLine(float startx, float starty, float endx, float endy, ref ObjectAttribute attribute, ref CollisionObject[] collisionArray, ref int count){
			GetHitLine(startx, starty, endx, endy, ref attribute);
			this.GetHitCollisionObjectUserData(m_temp_intptrs, m_temp_intptrs.Length, ref count);
			collisionArray = m_temp_objects;
			for(int i = 0; i < count; i++){
				collisionArray[i] = (CollisionObject)GCHandle.FromIntPtr(m_temp_intptrs[i]).Target;
			}
		}
		/// <summary>
		/// The unrotated rectangle form; it forwards to the same native query as the rotated
		/// overload.
		/// </summary>
		public void GetHitRectangle(float x, float y, float width, float height, ref ObjectAttribute attribute, ref CollisionObject[] collisionArray, ref int count){
			GetHitRectangle(x,y,width,height,0f,ref attribute);//rotation‚ÌƒfƒtƒHƒ‹ƒg’l‚Í e¿’¼AŒX‚«‚È‚µ
			this.GetHitCollisionObjectUserData(m_temp_intptrs, m_temp_intptrs.Length, ref count);
			collisionArray = m_temp_objects;
			for(int i = 0; i < count; i++){
				collisionArray[i] = (CollisionObject)GCHandle.FromIntPtr(m_temp_intptrs[i]).Target;
			}
		}
		public void GetHitRectangle(float x, float y, float width, float height, float rotation, ref ObjectAttribute attribute, ref CollisionObject[] collisionArray, ref int count){
			GetHitRectangle(x, y, width, height, rotation, ref attribute);
			this.GetHitCollisionObjectUserData(m_temp_intptrs, m_temp_intptrs.Length, ref count);
			collisionArray = m_temp_objects;
			for(int i = 0; i < count; i++){
				collisionArray[i] = (CollisionObject)GCHandle.FromIntPtr(m_temp_intptrs[i]).Target;
			}
		}
		/// <summary>
		/// Computes the path natively, then copies its points into m_temp_points and returns that
		/// buffer with count. The returned bool is the is_result_perfect flag reported by the
		/// native result call.
		/// </summary>
		public bool GetPathToTargetPosition(bool isAuto, float x, float y, float radius, ref ObjectAttribute attribute, float tx, float ty, float error, ref Point[] pointArray, ref int count){
			this.CulcPathToTargetPosition(isAuto, x,y,radius, ref attribute, tx,ty,error);
			// Starts false; the native result call writes it through the ref argument.
			bool isResultPerfect = false;
			this.GetCulcPathResult(m_temp_points, m_temp_points.Length, ref count, ref isResultPerfect);
			pointArray = m_temp_points;
			return isResultPerfect;
		}
		/// <summary>
		/// Same two steps as GetPathToTargetPosition, but the points land in m_temp_points2.
		/// </summary>
		public bool GetPathGridToTargetPosition(float startX, float startY, ushort type, float targetX, float targetY, float targetWidth, float targetHeight, int maxCloseNode, ref Point[] pointArray, ref int count){
			this.CulcPathGridToTargetPosition(startX, startY, type, targetX, targetY, targetWidth, targetHeight, maxCloseNode);
			bool isResultPerfect = false;
			this.GetCulcPathGridResult(m_temp_points2, m_temp_points2.Length, ref count, ref isResultPerfect);
			pointArray = m_temp_points2;
			return isResultPerfect;
		}
		/// <summary>
		/// Fills m_temp_points and returns it, so any path from GetPathToTargetPosition still held
		/// by a caller is overwritten.
		/// </summary>
		public void GetPathFindingNodePositions(ref Point[] pointArray, ref int count){
			this.GetPathFindingNodePositions(m_temp_points, m_temp_points.Length, ref count);
			pointArray = m_temp_points;
		}
		/// <summary>
		/// Uses the caller's array; its full length is the capacity, and count reports how many
		/// points were written.
		/// </summary>
		public void GetCollidableObjectsAroundResource(Point[] pointArray, ref int count){
			this.GetCollidableObjectsAroundResource(pointArray, pointArray.Length, ref count);
		}

		/// <summary>
		/// Wraps an existing native pointer; cMemoryOwn decides whether Dispose deletes it.
		/// </summary>
		internal Manager(IntPtr cPtr, bool cMemoryOwn) {
			swigCMemOwn = cMemoryOwn;
			swigCPtr = new HandleRef(this, cPtr);
		}

		/// <summary>
		/// A null wrapper yields a zero handle, so native code receives a null pointer.
		/// </summary>
		internal static HandleRef getCPtr(Manager obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		/// <summary>
		/// Runs Dispose so an owned native manager is released even if Dispose was never called.
		/// </summary>
		~Manager() {
			Dispose();
		}

		/// <summary>
		/// Under a lock, the ownership flag is cleared before the delete and the pointer zeroed
		/// after it. A second call or the finalizer then finds a zero handle and does nothing. A
		/// non-owning wrapper only drops its pointer.
		/// </summary>
		public virtual void Dispose() {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						Collision2DPINVOKE.delete_Manager(swigCPtr);
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Creates the native manager from its offset, side length and layer count; this wrapper
		/// owns it.
		/// </summary>
		public Manager(float offsetX, float offsetY, float sideLength, byte layerCount) : this(Collision2DPINVOKE.new_Manager(offsetX, offsetY, sideLength, layerCount), true) {
		}

		public void SetPathfindingGrid(float posX, float posY, float length, int gridEdge) {
			Collision2DPINVOKE.Manager_SetPathfindingGrid(swigCPtr, posX, posY, length, gridEdge);
		}

		public void Calculation(bool updatePathfindingGrid) {
			Collision2DPINVOKE.Manager_Calculation(swigCPtr, updatePathfindingGrid);
		}

		public bool IsHitPoint(float x, float y, ref ObjectAttribute attribute) {
			bool ret = Collision2DPINVOKE.Manager_IsHitPoint(swigCPtr, x, y, ref attribute);
			// An exception recorded during the native call is held as pending and rethrown here,
			// so it reaches the caller as a managed exception.
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		/// <summary>
		/// Leaves its hits in native state, which GetHitCollisionObjectUserData then reads. The
		/// public GetHitPoint makes both calls back to back so no other query runs between them.
		/// </summary>
		private void GetHitPoint(float x, float y, ref ObjectAttribute attribute) {
			Collision2DPINVOKE.Manager_GetHitPoint(swigCPtr, x, y, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
		}

		public bool IsHitCircle(float x, float y, float radius, ref ObjectAttribute attribute) {
			bool ret = Collision2DPINVOKE.Manager_IsHitCircle(swigCPtr, x, y, radius, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private void GetHitCircle(float x, float y, float radius, ref ObjectAttribute attribute) {
			Collision2DPINVOKE.Manager_GetHitCircle(swigCPtr, x, y, radius, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// The overload with targetRadius goes to a separate native entry point.
		/// </summary>
		public bool IsHitLine(float startx, float starty, float endx, float endy, ref ObjectAttribute attribute, float targetRadius) {
			bool ret = Collision2DPINVOKE.Manager_IsHitLine__SWIG_0(swigCPtr, startx, starty, endx, endy, ref attribute, targetRadius);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public bool IsHitLine(float startx, float starty, float endx, float endy, ref ObjectAttribute attribute) {
			bool ret = Collision2DPINVOKE.Manager_IsHitLine__SWIG_1(swigCPtr, startx, starty, endx, endy, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private void GetHitLine(float startx, float starty, float endx, float endy, ref ObjectAttribute attribute) {
			Collision2DPINVOKE.Manager_GetHitLine__SWIG_0(swigCPtr, startx, starty, endx, endy, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
		}

		private void GetHitLine(float radius, float startx, float starty, float endx, float endy, ref ObjectAttribute attribute) {
			Collision2DPINVOKE.Manager_GetHitLine__SWIG_1(swigCPtr, radius, startx, starty, endx, endy, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
		}

		public bool IsHitRectangle(float x, float y, float width, float height, float rotation, ref ObjectAttribute attribute) {
			bool ret = Collision2DPINVOKE.Manager_IsHitRectangle(swigCPtr, x, y, width, height, rotation, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private void GetHitRectangle(float x, float y, float width, float height, float rotation, ref ObjectAttribute attribute) {
			Collision2DPINVOKE.Manager_GetHitRectangle(swigCPtr, x, y, width, height, rotation, ref attribute);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// fixed pins dst so the GC cannot move it while native code writes into it; the pointer is
		/// valid only inside the block. dst_length is the capacity, and outputed_length receives
		/// the number written.
		/// </summary>
		private unsafe bool GetHitCollisionObjectUserData(System.IntPtr[] dst, int dst_length, ref int outputed_length) {
			fixed (IntPtr* pDst = dst) {
				bool ret = Collision2DPINVOKE.Manager_GetHitCollisionObjectUserData(swigCPtr, new IntPtr(pDst), dst_length, ref outputed_length);
				if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			}
		}
		private int GetHitCollisionObjectCount() {
			int ret = Collision2DPINVOKE.Manager_GetHitCollisionObjectCount(swigCPtr);
			return ret;
		}
		private void CulcPathToTargetPosition(bool isAuto, float x, float y, float radius, ref ObjectAttribute attribute, float tx, float ty, float error){
			Collision2DPINVOKE.Manager_CulcPathToTargetPosition(swigCPtr, isAuto, x,y,radius, ref attribute, tx,ty,error);
			if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
		}
		/// <summary>
		/// Same pinning as the user-data read. Native code writes Points as raw pairs of floats.
		/// </summary>
		private unsafe bool GetCulcPathResult(Collision2D.Point[] dst, int dst_length, ref int outputed_length, ref bool is_result_perfect) {
			fixed (Point* pDst = dst) {
				bool ret = Collision2DPINVOKE.Manager_GetCulcPathResult(swigCPtr, new IntPtr(pDst), dst_length, ref outputed_length, ref is_result_perfect);
				if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			}
		}
		private void CulcPathGridToTargetPosition(float startX, float startY, ushort type, float targetX, float targetY, float targetWidth, float targetHeight, int maxCloseNode) {
			Collision2DPINVOKE.Manager_CulcPathGridToTargetPosition(swigCPtr, startX, startY, type, targetX, targetY, targetWidth, targetHeight, maxCloseNode);
		}
		/// <summary>
		/// Same pinning as GetCulcPathResult, for the grid path result.
		/// </summary>
		private unsafe bool GetCulcPathGridResult(Collision2D.Point[] dst, int dst_length, ref int outputed_length, ref bool is_result_perfect) {
			fixed (Point* pDst = dst) {
				bool ret = Collision2DPINVOKE.Manager_GetCulcPathGridResult(swigCPtr, new IntPtr(pDst), dst_length, ref outputed_length, ref is_result_perfect);
				if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			}
		}
		public unsafe bool GetPathFindingNodePositions(Collision2D.Point[] dst, int dst_length, ref int outputed_length) {
			fixed (Point* pDst = dst) {
				bool ret = Collision2DPINVOKE.Manager_GetPathFindingNodePositions(swigCPtr, new IntPtr(pDst), dst_length, ref outputed_length);
				if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			}
		}

		/// <summary>
		/// The nested fixed blocks keep both dst and reserve pinned for the one native call, each
		/// passed with its own length.
		/// </summary>
		public unsafe void GetUnitSpaceAroundResource(Collision2D.Point[] dst, int dst_length, float posX, float posY, float radius, ref ObjectAttribute attribute, float x, float y, float width, float height, Collision2D.Point[] reserve, int reserve_length) {
			fixed (Point* pDst = dst) {
				fixed (Point* pReserve = reserve) {
					Collision2DPINVOKE.Manager_GetUnitSpaceAroundResource(swigCPtr, new IntPtr(pDst), dst_length, posX,posY,radius, ref attribute, x,y,width,height, new IntPtr(pReserve), reserve_length);
					if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}
		/// <summary>
		/// Pins the caller's array for the call; outputed_length receives the number of points
		/// written.
		/// </summary>
		public unsafe void GetCollidableObjectsAroundResource(Collision2D.Point[] dst, int dst_length, ref int outputed_length) {
			fixed (Point* pDst = dst) {
				Collision2DPINVOKE.Manager_GetCollidableObjectsAroundResource(swigCPtr, new IntPtr(pDst), dst_length, ref outputed_length);
				if (Collision2DPINVOKE.SWIGPendingException.Pending) throw Collision2DPINVOKE.SWIGPendingException.Retrieve();
			}
		}
	}

	/// <summary>
	/// Wraps a native record of one hit: two objects, a position and a normal. Every property reads
	/// or writes the native field directly, with nothing cached.
	/// </summary>
	public class Collision2DHitCallBackInfo : IDisposable {
		private HandleRef swigCPtr;
		protected bool swigCMemOwn;

		internal Collision2DHitCallBackInfo(IntPtr cPtr, bool cMemoryOwn) {
			swigCMemOwn = cMemoryOwn;
			swigCPtr = new HandleRef(this, cPtr);
		}

		internal static HandleRef getCPtr(Collision2DHitCallBackInfo obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		~Collision2DHitCallBackInfo() {
			Dispose();
		}

		public virtual void Dispose() {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						Collision2DPINVOKE.delete_Collision2DHitCallBackInfo(swigCPtr);
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// The getter builds a new non-owning CollisionObject on each read: its UserData is null,
		/// it is not the wrapper made by CreateCircle or CreateRectangle, and disposing it deletes
		/// nothing. Setting null stores a zero pointer.
		/// </summary>
		public CollisionObject This {
			set {
				Collision2DPINVOKE.Collision2DHitCallBackInfo_This_set(swigCPtr, CollisionObject.getCPtr(value));
			} 
			get {
				IntPtr cPtr = Collision2DPINVOKE.Collision2DHitCallBackInfo_This_get(swigCPtr);
				CollisionObject ret = (cPtr == IntPtr.Zero) ? null : new CollisionObject(cPtr, false);
				return ret;
			} 
		}

		/// <summary>
		/// Works like This: a fresh non-owning wrapper on each read, and a zero pointer for null.
		/// </summary>
		public CollisionObject Target {
			set {
				Collision2DPINVOKE.Collision2DHitCallBackInfo_Target_set(swigCPtr, CollisionObject.getCPtr(value));
			} 
			get {
				IntPtr cPtr = Collision2DPINVOKE.Collision2DHitCallBackInfo_Target_get(swigCPtr);
				CollisionObject ret = (cPtr == IntPtr.Zero) ? null : new CollisionObject(cPtr, false);
				return ret;
			} 
		}

		public float PosX {
			set {
				Collision2DPINVOKE.Collision2DHitCallBackInfo_PosX_set(swigCPtr, value);
			} 
			get {
				float ret = Collision2DPINVOKE.Collision2DHitCallBackInfo_PosX_get(swigCPtr);
				return ret;
			} 
		}

		public float PosY {
			set {
				Collision2DPINVOKE.Collision2DHitCallBackInfo_PosY_set(swigCPtr, value);
			} 
			get {
				float ret = Collision2DPINVOKE.Collision2DHitCallBackInfo_PosY_get(swigCPtr);
				return ret;
			} 
		}

		public float NormalX {
			set {
				Collision2DPINVOKE.Collision2DHitCallBackInfo_NormalX_set(swigCPtr, value);
			} 
			get {
				float ret = Collision2DPINVOKE.Collision2DHitCallBackInfo_NormalX_get(swigCPtr);
				return ret;
			} 
		}

		public float NormalY {
			set {
				Collision2DPINVOKE.Collision2DHitCallBackInfo_NormalY_set(swigCPtr, value);
			} 
			get {
				float ret = Collision2DPINVOKE.Collision2DHitCallBackInfo_NormalY_get(swigCPtr);
				return ret;
			} 
		}

		/// <summary>
		/// Allocates a new native record, which this wrapper owns.
		/// </summary>
		public Collision2DHitCallBackInfo() : this(Collision2DPINVOKE.new_Collision2DHitCallBackInfo(), true) {
		}
	}

	/// <summary>
	/// Arrays of Point are pinned and passed to native code as raw memory, so its layout of two
	/// floats, x then y, is what that code reads and writes; reordering or adding fields changes
	/// it.
	/// </summary>
	public struct Point {
		public float x;
		public float y;
		public Point(float _x, float _y) {
			x = _x;
			y = _y;
		}
		/// <summary>
		/// For example, new Point(1.5f, 2f) gives "(X, Y)=(1.5, 2)", with the decimal separator set
		/// by the current culture.
		/// </summary>
		public override string ToString(){
			return string.Format("(X, Y)=({0}, {1})", x, y);
		}
	}

	public class CollisionObject : IDisposable {
		private HandleRef swigCPtr;
		protected bool swigCMemOwn;
		/// <summary>
		/// Managed-only slot that never reaches native code; it is separate from the native user
		/// data that holds the GCHandle.
		/// </summary>
		public object UserData = null;

		/// <summary>
		/// Subclasses pass the pointer already upcast to the base type.
		/// </summary>
		internal CollisionObject(IntPtr cPtr, bool cMemoryOwn) {
			swigCMemOwn = cMemoryOwn;
			swigCPtr = new HandleRef(this, cPtr);
		}

		internal static HandleRef getCPtr(CollisionObject obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		~CollisionObject() {
			Dispose();
		}

		public virtual void Dispose() {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						Collision2DPINVOKE.delete_CollisionObject(swigCPtr);
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				GC.SuppressFinalize(this);
			}
		}

		private void SetPosX(float x) {
			Collision2DPINVOKE.CollisionObject_SetPosX(swigCPtr, x);
		}

		private void SetPosY(float y) {
			Collision2DPINVOKE.CollisionObject_SetPosY(swigCPtr, y);
		}

		private float GetPosX() {
			float ret = Collision2DPINVOKE.CollisionObject_GetPosX(swigCPtr);
			return ret;
		}

		private float GetPosY() {
			float ret = Collision2DPINVOKE.CollisionObject_GetPosY(swigCPtr);
			return ret;
		}

		private bool GetHit() {
			bool ret = Collision2DPINVOKE.CollisionObject_GetHit(swigCPtr);
			return ret;
		}

		private void SetHit(bool isHit) {
			Collision2DPINVOKE.CollisionObject_SetHit(swigCPtr, isHit);
		}

		/// <summary>
		/// The native side stores Team as an int; the value is cast on the way in and out.
		/// </summary>
		private Team GetTeam() {
			Team ret = (Team)Collision2DPINVOKE.CollisionObject_GetTeam(swigCPtr);
			return ret;
		}

		private void SetTeam(Team team) {
			Collision2DPINVOKE.CollisionObject_SetTeam(swigCPtr, (int)team);
		}

		private Team GetTeamMask() {
			Team ret = (Team)Collision2DPINVOKE.CollisionObject_GetTeamMask(swigCPtr);
			return ret;
		}

		private void SetTeamMask(Team team) {
			Collision2DPINVOKE.CollisionObject_SetTeamMask(swigCPtr, (int) team);
		}

		public ushort GetTypeGroup() {
			ushort ret = Collision2DPINVOKE.CollisionObject_GetTypeGroup(swigCPtr);
			return ret;
		}

		public ushort GetTypeMask() {
			ushort ret = Collision2DPINVOKE.CollisionObject_GetTypeMask(swigCPtr);
			return ret;
		}

		public bool UseAsDotInPathfindingGrid {
			set {
				Collision2DPINVOKE.CollisionObject_UseAsDotInPathfindingGrid_set(swigCPtr, value);
			} 
			get {
				bool ret = Collision2DPINVOKE.CollisionObject_UseAsDotInPathfindingGrid_get(swigCPtr);
				return ret;
			} 
		}

		public ushort PathfindingGridAttribute {
			set {
				Collision2DPINVOKE.CollisionObject_PathfindingGridAttribute_set(swigCPtr, value);
			} 
			get {
				ushort ret = Collision2DPINVOKE.CollisionObject_PathfindingGridAttribute_get(swigCPtr);
				return ret;
			} 
		}

		private uint GetGroup() {
			uint ret = Collision2DPINVOKE.CollisionObject_GetGroup(swigCPtr);
			return ret;
		}

		private void SetGroup(uint group) {
			Collision2DPINVOKE.CollisionObject_SetGroup(swigCPtr, group);
		}

		/// <summary>
		/// Virtual so that Type reports the subclass's own native type.
		/// </summary>
		protected virtual ObjectType GetObjectType() {
			ObjectType ret = (ObjectType)Collision2DPINVOKE.CollisionObject_GetObjectType(swigCPtr);
			return ret;
		}

		/// <summary>
		/// For objects made by Manager, this holds the GCHandle that Release frees.
		/// </summary>
		internal IntPtr GetUserData() {
			return Collision2DPINVOKE.CollisionObject_GetUserData(swigCPtr);
		}

		internal void SetUserData(IntPtr pUserData) {
			Collision2DPINVOKE.CollisionObject_SetUserData(swigCPtr, pUserData);
		}

		private int AddRef() {
			int ret = Collision2DPINVOKE.CollisionObject_AddRef(swigCPtr);
			return ret;
		}

		private int __Release() {
			int ret = Collision2DPINVOKE.CollisionObject___Release(swigCPtr);
			return ret;
		}

		private int GetRefCount() {
			int ret = Collision2DPINVOKE.CollisionObject_GetRefCount(swigCPtr);
			return ret;
		}

		/// <summary>
		/// Clears ownership so neither Dispose nor the finalizer deletes the native object; Manager
		/// calls it after storing the GCHandle.
		/// </summary>
		internal void DisconnectOwn() {
			swigCMemOwn = false;
		}

		/// <summary>
		/// These properties go through the base class's upcast pointer.
		/// </summary>
		public ObjectType Type { get => GetObjectType(); }
		public float PosX { get => GetPosX(); set { SetPosX(value); } }
		public float PosY { get => GetPosY(); set { SetPosY(value); } }
		public bool IsHit { get => GetHit(); set { SetHit(value); } }
		public Team MyTeam { get => GetTeam(); set { SetTeam(value); } }
		public Team TeamMask { get => GetTeamMask(); set { SetTeamMask(value); } }
		public uint Group { get => GetGroup(); set { SetGroup(value); } }
		/// <summary>
		/// Zero after Dispose, or after Release brings the count to zero.
		/// </summary>
		public IntPtr CollisionPtr { get { return swigCPtr.Handle; } }

		/// <summary>
		/// Under a lock, if the native count is 1 this call drops the last reference. It first
		/// frees the GCHandle and clears the user data, which makes the wrapper collectible and
		/// unreachable from hit queries. When the count returned is 0, the pointer is zeroed so a
		/// later Dispose skips it. With a count of 2, the handle stays allocated; only the call
		/// that sees 1 frees it.
		/// </summary>
		public int Release(){
			lock(this){
				if(GetRefCount()==1){
					var handle = (GCHandle)this.GetUserData();
					handle.Free();
					SetUserData(IntPtr.Zero);
				}
				int count = __Release();
				if(count==0){
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				return count;
			}
		}


	}

	/// <summary>
	/// Keeps its own circle pointer besides the upcast pointer held by the base class.
	/// </summary>
	public class ObjectCircle : CollisionObject {
		private HandleRef swigCPtr;

		/// <summary>
		/// The base class receives the upcast pointer; the circle pointer is kept here.
		/// </summary>
		internal ObjectCircle(IntPtr cPtr, bool cMemoryOwn) : base(Collision2DPINVOKE.ObjectCircle_SWIGUpcast(cPtr), cMemoryOwn) {
			swigCPtr = new HandleRef(this, cPtr);
		}

		internal static HandleRef getCPtr(ObjectCircle obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		~ObjectCircle() {
			Dispose();
		}

		/// <summary>
		/// When owned, deletes the object as a circle and clears the shared swigCMemOwn before
		/// base.Dispose, so the base only zeroes its pointer and does not delete a second time.
		/// After DisconnectOwn the flag is already false, and neither level deletes.
		/// </summary>
		public override void Dispose() {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						Collision2DPINVOKE.delete_ObjectCircle(swigCPtr);
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				GC.SuppressFinalize(this);
				base.Dispose();
			}
		}

		/// <summary>
		/// Used by Manager.CreateCircle; the native circle belongs to the given manager.
		/// </summary>
		internal ObjectCircle(Manager pManager, float radius, ushort group, ushort mask) : this(Collision2DPINVOKE.new_ObjectCircle(Manager.getCPtr(pManager), radius, group, mask), true) {
		}

		private void SetPosX(float x) {
			Collision2DPINVOKE.ObjectCircle_SetPosX(swigCPtr, x);
		}

		private void SetPosY(float y) {
			Collision2DPINVOKE.ObjectCircle_SetPosY(swigCPtr, y);
		}

		private float GetPosX() {
			float ret = Collision2DPINVOKE.ObjectCircle_GetPosX(swigCPtr);
			return ret;
		}

		private float GetPosY() {
			float ret = Collision2DPINVOKE.ObjectCircle_GetPosY(swigCPtr);
			return ret;
		}

		private float GetRadius() {
			float ret = Collision2DPINVOKE.ObjectCircle_GetRadius(swigCPtr);
			return ret;
		}

		/// <summary>
		/// Queries through the circle pointer, so Type reports the circle's own native type.
		/// </summary>
		protected override ObjectType GetObjectType() {
			ObjectType ret = (ObjectType)Collision2DPINVOKE.ObjectCircle_GetObjectType(swigCPtr);
			return ret;
		}

		public float Radius { 
			get  {
				return GetRadius();
			} 
		}
	}

	/// <summary>
	/// Same two-pointer structure and disposal order as ObjectCircle.
	/// </summary>
	public class ObjectRectangle : CollisionObject {
		private HandleRef swigCPtr;

		internal ObjectRectangle(IntPtr cPtr, bool cMemoryOwn) : base(Collision2DPINVOKE.ObjectRectangle_SWIGUpcast(cPtr), cMemoryOwn) {
			swigCPtr = new HandleRef(this, cPtr);
		}

		internal static HandleRef getCPtr(ObjectRectangle obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		~ObjectRectangle() {
			Dispose();
		}

		public override void Dispose() {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						Collision2DPINVOKE.delete_ObjectRectangle(swigCPtr);
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				GC.SuppressFinalize(this);
				base.Dispose();
			}
		}

		/// <summary>
		/// Constructor without rotation, used by Manager.CreateRectangle.
		/// </summary>
		internal ObjectRectangle(Manager pManager, float width, float height, ushort group, ushort mask) : this(Collision2DPINVOKE.new_ObjectRectangle__SWIG_0(Manager.getCPtr(pManager), width, height, group, mask), true) {
		}

		/// <summary>
		/// The same as the unrotated constructor, plus an initial rotation.
		/// </summary>
		internal ObjectRectangle(Manager pManager, float width, float height, float rotation, ushort group, ushort mask) : this(Collision2DPINVOKE.new_ObjectRectangle__SWIG_1(Manager.getCPtr(pManager), width, height, rotation, group, mask), true) {
		}

		private void SetPosX(float x) {
			Collision2DPINVOKE.ObjectRectangle_SetPosX(swigCPtr, x);
		}

		private void SetPosY(float y) {
			Collision2DPINVOKE.ObjectRectangle_SetPosY(swigCPtr, y);
		}

		private float GetPosX() {
			float ret = Collision2DPINVOKE.ObjectRectangle_GetPosX(swigCPtr);
			return ret;
		}

		private float GetPosY() {
			float ret = Collision2DPINVOKE.ObjectRectangle_GetPosY(swigCPtr);
			return ret;
		}

		private float GetWidth() {
			float ret = Collision2DPINVOKE.ObjectRectangle_GetWidth(swigCPtr);
			return ret;
		}

		private float GetHeight() {
			float ret = Collision2DPINVOKE.ObjectRectangle_GetHeight(swigCPtr);
			return ret;
		}

		private float GetRotation() {
			float ret = Collision2DPINVOKE.ObjectRectangle_GetRotation(swigCPtr);
			return ret;
		}

		private void SetRotation(float rotation) {
			Collision2DPINVOKE.ObjectRectangle_SetRotation(swigCPtr, rotation);
		}

		protected override ObjectType GetObjectType() {
			ObjectType ret = (ObjectType)Collision2DPINVOKE.ObjectRectangle_GetObjectType(swigCPtr);
			return ret;
		}

		public float Width { get { return GetWidth(); }	}
		public float Height { get { return GetHeight(); } }
		/// <summary>
		/// Rotation can be changed after creation; Width and Height are read-only.
		/// </summary>
		public float Rotation { get { return GetRotation(); } set { SetRotation(value); } }
	}
}
