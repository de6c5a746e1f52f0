namespace Collision2D {
	public struct ObjectAttribute {
		public ushort TypeGroup, TypeMask;
		public Team Team, TeamMask;
		public uint Group;
		public nint Exception;
		public nint ExceptionSelf;

		/// <summary>
		/// Sets TypeGroup to ushort.MaxValue, which has all sixteen bits set, and both team fields
		/// to Team.All, so only the type mask comes from the caller.
		/// </summary>
		public ObjectAttribute(ushort typeMask) {
			TypeGroup = ushort.MaxValue;
			TypeMask = typeMask;
			Team = Team.All;
			TeamMask = Team.All;
			Group = 0u;
			Exception = System.IntPtr.Zero;
			ExceptionSelf = System.IntPtr.Zero;
		}

		/// <summary>
		/// Every filtering field comes from the caller, while Exception and ExceptionSelf start as
		/// zero handles.
		/// </summary>
		public ObjectAttribute(ushort typeGroup, ushort typeMask, Team myTeam, Team teamMask, uint group) {
			TypeGroup = typeGroup;
			TypeMask = typeMask;
			Team = myTeam;
			TeamMask = teamMask;
			Group = group;
			Exception = System.IntPtr.Zero;
			ExceptionSelf = System.IntPtr.Zero;
		}

		/// <summary>
		/// Works like the five-argument constructor but also takes Exception; none of the three
		/// constructors sets ExceptionSelf to anything but zero.
		/// </summary>
		public ObjectAttribute(ushort typeGroup, ushort typeMask, Team myTeam, Team teamMask, uint group, nint exception) {
			TypeGroup = typeGroup;
			TypeMask = typeMask;
			Team = myTeam;
			TeamMask = teamMask;
			Group = group;
			Exception = exception;
			ExceptionSelf = System.IntPtr.Zero;
		}

	}
}
