using System;
using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// Implemented by objects that can report whether they use a given sprite collection and can be
	/// rebuilt on demand.
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection( tk2dSpriteCollectionData spriteCollection );
		void ForceBuild();
	}
}

/// <summary>
/// Flags occupy bits 24 to 26 and combine freely. Example: FlipX | FlipY is 0x03000000, and adding
/// Rot90 gives 0x07000000.
/// </summary>
/// <summary>
/// Bitmask that stores flags about flipping tiles
/// The value stored in the flipbits are arranged (most significant -> least significant)
/// xya  - where a = 0x01000000, y = 0x02000000, x = 0x04000000
/// </summary>
[Flags]
public enum tk2dTileFlags {
	/// <summary>
	/// No flipping
	/// </summary>
	None 	= 0,
	/// <summary>
	/// Bit value for enabling FlipX
	/// </summary>
	FlipX 	= 0x01000000,
	/// <summary>
	/// Bit value for enabling FlipY
	/// </summary>
	FlipY 	= 0x02000000,
	/// <summary>
	/// Bit value for enabling transpose - <b>which is rotate 90 degrees clockwise and then FlipX</b>
	/// </summary>
	Rot90 	= 0x04000000
};
