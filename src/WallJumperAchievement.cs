/*
 * Counts jumps in a row for which _structure.IsntWallJumpContact() returns false, and resets the
 * count on any other jump.
 */
using UnityEngine;

public class WallJumperAchievement : MonoBehaviour {
	
	private VehicleJumper _jumper;
	private VehicleStructure _structure;
	private int _wallJumpCount;
	public int _maxWallJump = 4;
	
	void Start () {
		_jumper = GetComponent<VehicleJumper>();
		_structure = GetComponent<VehicleStructure>();
		
		if(_jumper != null && _structure != null) {
			_jumper.Jumped += OnJumped;
		}
	}
	
	private void OnJumped(int count) {
		if(!_structure.IsntWallJumpContact()) {
			_wallJumpCount++;
			
			// Because this tests equality rather than >=, the unlock call happens once per streak,
			// when the count first reaches _maxWallJump.
			if(_wallJumpCount == _maxWallJump) {
				SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_07");
			}
		} else {
			_wallJumpCount = 0;
		}
	}
}
