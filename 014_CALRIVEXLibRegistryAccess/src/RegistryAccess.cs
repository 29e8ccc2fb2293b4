namespace CALRIVEX.Lib.RegistryAccess
{
	//	enum define here

	/// <summary>
	/// Quick Sync Video 사용 여부
	/// </summary>
	public enum QuickSyncVideoSetting	{
		OFF,	
		ON
	};


	/// <summary>
	/// 해상도 타입
	/// </summary>
	public enum Resolution	{
		/// <summary>
		/// 1376 X 1040
		/// </summary>
		SXVGA,	
		
		/// <summary>
		/// 640 X 480
		/// </summary>
		VGA,	
		/// <summary>
		/// 320 X 240
		/// </summary>
		QVGA,	
		
		/// <summary>
		/// 160 X 120
		/// </summary>
		QQVGA,

		/// <summary>
		/// vw만 지원
		/// 2992 X 1340
		/// </summary>
		RES_2992,	
		/// <summary>
		/// vw만 지원
		/// 2816 X 1500
		/// </summary>
		RES_2816,	
		/// <summary>
		/// vw만 지원
		/// 2560 X 1920
		/// </summary>
		RES_2560,	
		/// <summary>
		/// vw만 지원
		/// 2048 X 1536
		/// </summary>
		RES_2048,	
		/// <summary>
		/// vw만 지원
		/// 1920 X 1080
		/// </summary>
		RES_1920,	
		/// <summary>
		/// vw만 지원
		/// 1280 X 960
		/// </summary>
		RES_1280,	
		/// <summary>
		/// vw만 지원
		///  800 X 600
		/// </summary>
		RES_800		
	};


	/// <summary>
	/// 호출 다이얼로그 지정
	/// </summary>
	public enum StartMonitor	{
		ALARM,		//	알람모니터
		ALARMSEARCH,	//	알람서치 모니터
		FACESEARCH,		//	페이스서치 모니터
		KNOWWHO,	// 얼굴정보등록된 객체 서치 결과
		REPORT		//	리포트 시작
	};


	/// <summary>
	/// 알람모니터 등감색 오버레이 옵션
	/// </summary>
	public enum ReportDisp	{
		OFF,	
		ON
	};


	/// <summary>
	/// 유사도 표시 옵션
	/// </summary>
	public enum SimilarityDisp	{
		OFF,	
		ON
	};


	/// <summary>
	/// 선택된 스트림 번호
	/// </summary>
	public enum StreamNo	{
		None,	//	0
		is1,	//	1
		is2,	//	2
		is3,	//	3
		is4		//	4
	};


	/// <summary>
	/// 시간표시 포맷
	/// </summary>
	public enum TIMEFORMAT	{
		is24H,	
		is12H	
	};


	/// <summary>
	/// 알람시간과 동영상사이의 설정을 조정하는 모드
	/// </summary>
	public enum TransIntervalMode	{
		OFF,	
		ON
	};


	/// <summary>
	/// 디코더로 사용할 여부
	/// </summary>
	public enum UseAsDecoder	{
		OFF,	
		ON
	};


	/// <summary>
	/// 표시 위치 옵션
	/// </summary>
	public enum VEDispPos	{
		UL,		//	좌상
		UR,		//	우상
		UM		//	중앙
	};




	/// <summary>
	/// 가속방식에 따른 멀티채널 재생
	/// </summary>
	public enum SmoothFastPlay {
		None = 0,
		split1 = 1,
		split4 = 4,
		split7 = 7,
		split9 = 9,
		split10 = 10,
		split13 = 13,
		split16 = 16,
	}

	/// <summary>
	/// 가속방식에 따른 멀티채널 실시간 재생
	/// </summary>
	public enum SmoothLive {
        None = 0, 
        split1 = 1, 
        split4 = 4, 
        split7 = 7, 
        split9 = 9, 
        split10 = 10, 
        split13 = 13, 
        split16 = 16,
	}
}
