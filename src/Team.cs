// 직업 진영 (방 속성 "{job}T" 에 int 로 저장): 1 시민, 2 늑대, 3 중립 //
public static class Team {
	public const int None = 0;
	public const int Human = 1;
	public const int Wolf = 2;
	public const int Neutral = 3;
}
