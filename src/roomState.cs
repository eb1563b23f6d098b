// 방 상태 (방 속성 "roomState" 에 int 로 저장) //
// Start 는 진행중, EndVote 는 종료된 방으로 로비에서 읽힌다 //
public struct roomState {
	public const int Wait = 0;
	public const int Play = 1;
	public const int End = 2;
	public const int Start = Play;
	public const int EndVote = End;

	private int value;

	public static explicit operator roomState(int value)
	{
		roomState s;
		s.value = value;
		return s;
	}

	public static implicit operator int(roomState s)
	{
		return s.value;
	}
}
