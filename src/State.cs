// 광장 플레이어 애니메이션 상태 (Animator "State") //
public enum State {
	Idle,
	Jump,
	Behavior
}
