/*
 * Builds the JSON request bodies for the face-matching server's interfaces, sends them over HTTP,
 * and turns the replies and images back into objects the UI can use. Each Create method fills a
 * DynamicJson object. Most of them start with the static check_key, so SetCheckKey must derive
 * that key from a network card's MAC address before any request carries one. The JSON string then
 * goes to PostJson or PostJsonFaceSearch. Both build the request through CreateWebClient, copy the
 * response headers into the caller's InterfaceHeader, and return the body text for
 * JsonToDynamicData to parse. The image helpers convert between BitmapImage, base64 text and URIs,
 * and two methods fetch thumbnails directly. Most failures come back wrapped in
 * FaceMatchingException, but CreateJsonForAnyNotice returns null, the two URI image loaders return
 * an empty BitmapImage, and PostJson returns text after a WebException.
 */
namespace PersonRegist
{
	using System;
	using System.Text;
	using System.Net;
	using System.IO;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Diagnostics;
	using Codeplex.Data;
	using System.Windows.Markup;
	using System.Windows.Interop;
	using System.Drawing;
	using System.Windows;
	using System.Windows.Threading;
	using System.Net.Cache;
	using System.Reflection;
    using System.Collections;
	using System.Windows.Media.Animation;
	using System.Net.NetworkInformation;
	using PersonRegist;

    /// <summary>
    /// JSONデータ作成クラス
    /// </summary>
	public class JsonUtil
	{
		/// <summary>キー</summary>
		static private string check_key = null;
		/// <summary>
		/// Key text that SetCheckKey hands to BlowFish to encrypt the MAC address. It is static, so
		/// every instance encrypts with the same key.
		/// </summary>
		static private string sKey = "<BLOWFISH_KEY>";
        // FaceSearchのHTTPSessionIDを保持
        static private string faceSearchSessionID;

        /// <summary>
        /// One generator shared by all instances. ConvUriToImage draws three values from 0 to 99
        /// from it for every thumbnail URI suffix.
        /// </summary>
        static private Random rnd = new Random();
			
        /// <summary>
        /// 顔検索I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="page">表示する顔検索結果のページ数</param>
        /// <param name="startDate">検索期間(開始日時)</param>
        /// <param name="endDate">検索期間(終了日時)</param>
        /// <param name="sex">性別</param>
        /// <param name="ageLower">年齢下限</param>
        /// <param name="ageUpper">年齢上限</param>
        /// <param name="img1">検索する顔画像情報1</param>
        /// <param name="img2">検索する顔画像情報2</param>
        /// <param name="img1Uri">顔画像それぞれのURI１</param>
        /// <param name="img2Uri">顔画像それぞれのURI２</param>
        /// <param name="guidList">DBのGUIDリスト</param>
        /// <param name="sort">顔検索結果の並び順</param>
        /// <param name="searchInfo">絞込み検索テキスト箇所</param>
        /// <returns>顔検索I/F用のリクエスト電文</returns>
        public string CreateJsonForFaceSearch(string page, 
                                              string startDate,
                                              string endDate,
                                              string sex,
                                              string ageLower,
                                              string ageUpper,
                                              BitmapImage img1,
                                              BitmapImage img2,
                                              string img1Uri,
                                              string img2Uri,
                                              ArrayList guidList,
                                              string sort,
                                              string searchInfo)
		{
			// Optional text fields are added only when non-empty, so the server sees a missing key
			// rather than an empty string. Any exception, including a non-numeric page, is
			// rethrown as FaceMatchingException.
			try
			{
				dynamic json = new DynamicJson();
				// GetCheckKey returns null until SetCheckKey has run, so SetCheckKey has to be
				// called first for the request to carry a real key.
				json.check_key = GetCheckKey();
                if (!String.IsNullOrEmpty(searchInfo))
                {
                    json.search_info_id = searchInfo;
                }
                // Turns the 1-based page number into (page - 1) * 256 sent as text: page 1 gives
                // "0" and page 3 gives 3*256-256 = "512". int.Parse throws on null or non-numeric
                // input, which ends in FaceMatchingException.
                json.page = ( int.Parse(page) * 256 - 256).ToString();
                if (!String.IsNullOrEmpty(sort))
                {
                    json.sort = sort;
                }
                if (!String.IsNullOrEmpty(startDate))
                {
                    json.start_date = startDate;
                }
                if (!String.IsNullOrEmpty(endDate))
                {
                    json.end_date = endDate;
                }
                if (!String.IsNullOrEmpty(sex))
				{
					json.sex = sex;
				}
                if (!String.IsNullOrEmpty(ageLower))
                {
                    json.age_lower_limit = ageLower;
				}
                if (!String.IsNullOrEmpty(ageUpper))
                {
                    json.age_upper_limit = ageUpper;
				}
                // img1の存在確認
                if (img1 != null)
                {
                    // Uriありかの判定
                    if (String.IsNullOrEmpty(img1Uri))
                    {
                        //base64のバイナリ変換
                        json.img_cond_1 = ConvImageToBase64(img1);
                    }
                    else
                    {
                        // A non-empty URI wins over the bitmap. The file is downloaded and its raw
                        // bytes are base64-encoded in whatever format they already have, instead
                        // of re-encoding img1 as BMP. A null img1 leaves img_cond_1 out even when
                        // img1Uri is set.
                        json.img_cond_1 = ConvUriToBase64(img1Uri);
                    }
                }
                // img2の存在確認
                if (img2 != null)
                {
                    // Uriありかの判定
                    if (String.IsNullOrEmpty(img2Uri))
                    {
                        //base64のバイナリ変換
                        json.img_cond_2 = ConvImageToBase64(img2);
                    }
                    else
                    {
                        // Same choice as for img_cond_1: the downloaded bytes when img2Uri is set,
                        // otherwise a BMP encoding of img2. Nothing is written when img2 is null.
                        json.img_cond_2 = ConvUriToBase64(img2Uri);
                    }
				}
                // GUIDの存在確認
                if ( guidList != null && guidList.Count > 0)
				{
                    // GUIDリストを作成/格納する
                    ArrayList json_guid_all = new ArrayList();
                    for (int i = 0; i < guidList.Count; i++)
					{
                        // Each GUID becomes an object of the form {"id": guid}. An element that is
                        // not a string makes the cast throw, and the whole request fails with
                        // FaceMatchingException.
                        json_guid_all.Add(new { id = (string)guidList[i] });
                    }
                    // Written only when the list has at least one entry, so a null or empty list
                    // leaves sect_camera out of the request entirely.
                    json.sect_camera = json_guid_all.ToArray();
                }
                // 作成したJSON電文を返却
                return json.ToString();
			}
            catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
		}

        /// <summary>
        /// 顔サムネイルI/F用のリクエスト電文作成
        /// </summary>
        /// <param name="guid">DBのGUID</param>
        /// <param name="recStartDate">キーフレーム画像の取得基準となる日時 8桁</param>
        /// <param name="playTime">キーフレーム画像の取得基準となる日時 秒</param>
        /// <returns>顔サムネイルI/F用のリクエスト電文</returns>
        public string CreateJsonForFaceThumb(string guid,
                                             string recStartDate,
                                             string playTime)
        {
            // Unlike the search request, all three fields are written unconditionally, even when
            // they are null or empty.
            try
            {
                dynamic json = new DynamicJson();
                json.check_key = GetCheckKey();
                json.guid = guid;
                json.rec_start_date = recStartDate;
                json.play_time = playTime;
                return json.ToString();
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// RT照合結果一覧I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="page">表示する顔検索結果のページ数</param>
        /// <param name="startDate">検索期間(開始日時)</param>
        /// <param name="endDate">検索期間(終了日時)</param>
        /// <param name="userId">オペレータID</param>
        /// <param name="guidList">DBのGUIDリスト</param>
        /// <returns>RT照合結果一覧I/F用のリクエスト電文</returns>
        public string CreateJsonForRTAlarm(string page, 
                                                  string startDate, 
                                                  string endDate, 
                                                  string userId,
                                                  ArrayList guidList)
        {
            // Uses the same page arithmetic, optional date and user fields, and camera list as the
            // face search. check_key is not added to this request.
            try
            {
                dynamic json = new DynamicJson();
                // Page n becomes (n - 1) * 256, so page 2 sends "256". Non-numeric text throws
                // before any field below is set.
                json.page = (int.Parse(page) * 256 - 256).ToString();
                if (!String.IsNullOrEmpty(startDate))
                {
                    json.start_date = startDate;
                }
                if (!String.IsNullOrEmpty(endDate))
                {
                    json.end_date = endDate;
                }
                if (!String.IsNullOrEmpty(userId))
                {
                    json.user_id = userId;
                }
             
                // GUIDの存在確認
                if (guidList != null && guidList.Count > 0)
                {
                    // GUIDリストを作成/格納する
                    ArrayList json_guid_all = new ArrayList();
                    // Same conversion as in the face search: one {"id": guid} object per entry, in
                    // list order.
                    for (int i = 0; i < guidList.Count; i++)
                    {
                        json_guid_all.Add(new { id = (string)guidList[i] });
                    }
                    // Present only for a non-empty list; a null or empty list omits the key.
                    json.sect_camera = json_guid_all.ToArray();
                }
                // 作成したJSON電文を返却
                return json.ToString();
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 自動登録リスト情報I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="searchKind">検索種別</param>
        /// <returns>自動登録リスト情報I/F用のリクエスト電文</returns>
        public string CreateJsonForRegistFaceList(string searchKind)
        {
            try
            {
                dynamic json = new DynamicJson();
                // searchKind is stored under the key seach_kind, exactly as spelled here. The
                // server reads the field by that name.
                json.seach_kind = searchKind;
                json.check_key = GetCheckKey();
                return json.ToString();
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }
        
        /// <summary>
        /// RT照合結果詳細I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="person_id">自動登録リスト情報I/F用の検索条件リストから取得</param>
        /// <returns>リクエスト電文</returns>
        public string CreateJsonForRegistDetail(string person_id)
        {
            try
            {
                dynamic json = new DynamicJson();
                // The caller's person_id is sent under the key rt_alarm_matching_info_id.
                json.rt_alarm_matching_info_id = person_id;
                json.check_key = GetCheckKey();
                return json.ToString();
            }
            catch (Exception e)
            {
                // Traced before wrapping, so the log shows which builder failed.
                Trace.WriteLine("Exception :JsonUtil CreateJsonForRegistDetail");
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 顔画像登録I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="dataCount">登録件数(最大5000件)</param>
        /// <param name="regImagCondList">登録画像情報</param>
        /// <returns>顔画像登録I/F用のリクエスト電文</returns>
        public string CreateJsonForRegistImg(string dataCount,
                                             ArrayList regImagCondList)
        {
            // Builds one entry per RegImageCond with its attributes and, when present, its image.
            // data_count is sent exactly as passed and is not compared with the length of the
            // list.
            try
            {
                dynamic json = new DynamicJson();
                json.data_count = dataCount;
                // 複数登録時の対象者分「登録情報」の登録
                ArrayList regist = new ArrayList();

                //2012_05_19イベントサーバ通知  ↓
                foreach (RegImageCond regist_info in regImagCondList)
                {
                    // registered_img is added only for entries that have an image, BMP-encoded
                    // through ConvImageToBase64. Entries without one leave the key out rather than
                    // sending an empty value.
                    if (regist_info.registeredImgBinary != null)
                    {
                        regist.Add(new
                        {
                            rt_alarm_matching_info_id = regist_info.rtAlearmMatchingInfoId,
                            last_name = regist_info.lastName,
                            first_name = regist_info.firstName,
                            age = regist_info.age,
                            sex = regist_info.sex,
                            remarks = regist_info.remarks,
                            registration_status = regist_info.registrationStatus,
                            matching_status = regist_info.matchingStatus,
                            registered_img = ConvImageToBase64(regist_info.registeredImgBinary),
                            sensitivity = regist_info.sensitivity
                        });
                    }
                    else
                    {
                        regist.Add(new
                        {
                            rt_alarm_matching_info_id = regist_info.rtAlearmMatchingInfoId,
                            last_name = regist_info.lastName,
                            first_name = regist_info.firstName,
                            age = regist_info.age,
                            sex = regist_info.sex,
                            remarks = regist_info.remarks,
                            registration_status = regist_info.registrationStatus,
                            matching_status = regist_info.matchingStatus,
                            sensitivity = regist_info.sensitivity
                        });
                    }
                }
                //2012_05_19イベントサーバ通知  ↑

                // 対象者分
                json.sect_regist = regist.ToArray();
                // Elements that are not RegImageCond make the foreach cast throw, which ends in
                // FaceMatchingException.
                return json.ToString();
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 顔画像登録Ｉ／Ｆ用のリクエスト電文作成
        /// </summary>
        /// <param name="dataCount">登録件数(最大5000件)</param>
        /// <param name="regImagCondList">登録画像情報</param>
        /// <returns>顔画像登録Ｉ／Ｆ用のリクエスト電文</returns>
        public string CreateJsonForRegistImg2(string dataCount, ArrayList regImagCondList)
        {
            // Builds two levels of data. Each person in sect_regist carries a faces array with one
            // entry per RegFaces, and every face is listed whether or not it has image data.
            try
            {
                dynamic json = new DynamicJson();
                // データ件数（最大5000件）
                json.data_count = dataCount;
                // 認証キー情報
                json.check_key = GetCheckKey();

                // 複数登録時の対象者分「登録情報」の登録
                ArrayList registArray = new ArrayList();

				// base64のバイナリ変換方式切替
				int intJpegRegist = CommonUtil.GetAsInt("JpegRegist");
				// Both settings are read once per call and apply to every face in every person.
				// JpegRegist 0 selects BMP, and any other value selects JPEG at JpegQuality.
				int intJpegQuality = CommonUtil.GetAsInt("JpegQuality");
                foreach (RegImageCond regist_info in regImagCondList)
                {
                    // 顔情報登録
                    // 顔情報の配列
                    ArrayList faces_regist_array = new ArrayList();
					// Both switch branches assign base64Img before it is read, so it needs no
					// initial value.
					string base64Img;
                    foreach (RegFaces regist_Face_info in regist_info.faces)
                    {
						// A face without image data is still sent, with regist_img as an empty
						// string. This way its IDs and any coordinates still reach the server.
						if(regist_Face_info.imgBinary == null)
						{
							// Eye and mouth coordinates are added only when bEyeRegist is true.
							// Otherwise the face carries just its IDs and image.
							if (regist_Face_info.eye.bEyeRegist == true)
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = "",
									right_x = regist_Face_info.eye.rightX,
									right_y = regist_Face_info.eye.rightY,
									left_x  = regist_Face_info.eye.leftX,
									left_y  = regist_Face_info.eye.leftY,
									center_upper_lip_x_position  = regist_Face_info.eye.mouseX,
									center_upper_lip_y_position  = regist_Face_info.eye.mouseY
								});
							}
							else
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = ""
								});
							}
						}
						else
						{
							// Base64変換処理
							switch (intJpegRegist)
							{
								// BMP stores the pixels uncompressed and gives the longest string.
								// JPEG at JpegQuality is smaller but lossy. JpegBitmapEncoder
								// accepts a QualityLevel only from 1 to 100, so a configured value
								// outside that range throws and the whole request fails.
								case 0:		//bmpで変換
									base64Img = ConvImageToBase64(regist_Face_info.imgBinary);
									break;
								default:	//Jpegで変換
									base64Img = ConvImageToJpegBase64_2(regist_Face_info.imgBinary, intJpegQuality);
									break;
							}

							if (regist_Face_info.eye.bEyeRegist == true)
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = base64Img,
									right_x = regist_Face_info.eye.rightX,
									right_y = regist_Face_info.eye.rightY,
									left_x  = regist_Face_info.eye.leftX,
									left_y  = regist_Face_info.eye.leftY,
									center_upper_lip_x_position  = regist_Face_info.eye.mouseX,
									center_upper_lip_y_position  = regist_Face_info.eye.mouseY
								});
							}
							else
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = base64Img
								});
							}
						}
                    }
                    // 1件分登録（対象者分）
                    registArray.Add(new
                    {
                        last_name = regist_info.lastName,
                        first_name = regist_info.firstName,
                        age = regist_info.age,
                        sex = regist_info.sex,
                        remarks = regist_info.remarks,
                        registration_status = regist_info.registrationStatus,
                        matching_status = regist_info.matchingStatus,
                        sensitivity = regist_info.sensitivity,
                        category = regist_info.category,
                        matching_list_id = regist_info.matching_list_id,
                        display_status = regist_info.display_status,
                        faces = faces_regist_array.ToArray()    //照合対象人物の顔情報
                    });
                }

                // 対象者分
                json.sect_regist = registArray.ToArray();
                // Every person in the list yields one sect_regist entry, even one whose faces
                // collection is empty.
                return json.ToString();
            }
            catch (Exception e)
            {
                // Traced before wrapping, so the log names this builder.
                Trace.WriteLine("Exception :JsonUtil CreateJsonForRegistImg2");
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 顔画像登録Ｉ／Ｆ用のリクエスト電文作成(ＭＤＤＢシステムとの接続仕様改定用)
        /// </summary>
        /// <param name="dataCount">登録件数(最大5000件)</param>
        /// <param name="regImagCondList">登録画像情報</param>
        /// <returns>顔画像登録Ｉ／Ｆ用のリクエスト電文</returns>
        public string CreateJsonForRegistImg4(string dataCount, ArrayList regImagCondList)
        {
            // Same structure as CreateJsonForRegistImg2, with two additions. The eye-registered
            // face entries also carry face_x, face_y, face_w and face_h. Every face with image
            // data also writes a debug log line of its coordinates.
            try
            {
                dynamic json = new DynamicJson();
                // データ件数（最大5000件）
                json.data_count = dataCount;
                // 認証キー情報
                json.check_key = GetCheckKey();

                // 複数登録時の対象者分「登録情報」の登録
                ArrayList registArray = new ArrayList();

				// base64のバイナリ変換方式切替
				int intJpegRegist = CommonUtil.GetAsInt("JpegRegist");
				int intJpegQuality = CommonUtil.GetAsInt("JpegQuality");
                foreach (RegImageCond regist_info in regImagCondList)
                {
                    // 顔情報登録
                    // 顔情報の配列
                    ArrayList faces_regist_array = new ArrayList();
					string base64Img;
                    foreach (RegFaces regist_Face_info in regist_info.faces)
                    {
						if(regist_Face_info.imgBinary == null)
						{
							// The four face-position fields travel only in this eye-registered
							// shape, next to the eye and mouth points.
							if (regist_Face_info.eye.bEyeRegist == true)
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = "",
									right_x = regist_Face_info.eye.rightX,
									right_y = regist_Face_info.eye.rightY,
									left_x  = regist_Face_info.eye.leftX,
									left_y  = regist_Face_info.eye.leftY,
									center_upper_lip_x_position  = regist_Face_info.eye.mouseX,
									center_upper_lip_y_position  = regist_Face_info.eye.mouseY,
                                    face_x = regist_Face_info.eye.facePosX,
                                    face_y = regist_Face_info.eye.facePosY,
                                    face_w = regist_Face_info.eye.facePosW,
                                    face_h = regist_Face_info.eye.facePosH,
								});
							}
							else
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = ""
								});
							}
						}
						else
						{
							// Base64変換処理
							switch (intJpegRegist)
							{
								case 0:		//bmpで変換
									base64Img = ConvImageToBase64(regist_Face_info.imgBinary);
									break;
								default:	//Jpegで変換
									// Same format switch as in the other registration builders:
									// any JpegRegist value other than 0 encodes JPEG at the
									// configured quality.
									base64Img = ConvImageToJpegBase64_2(regist_Face_info.imgBinary, intJpegQuality);
									break;
							}

							if (regist_Face_info.eye.bEyeRegist == true)
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = base64Img,
									right_x = regist_Face_info.eye.rightX,
									right_y = regist_Face_info.eye.rightY,
									left_x  = regist_Face_info.eye.leftX,
									left_y  = regist_Face_info.eye.leftY,
									center_upper_lip_x_position  = regist_Face_info.eye.mouseX,
									center_upper_lip_y_position  = regist_Face_info.eye.mouseY,
                                    face_x = regist_Face_info.eye.facePosX,
                                    face_y = regist_Face_info.eye.facePosY,
                                    face_w = regist_Face_info.eye.facePosW,
                                    face_h = regist_Face_info.eye.facePosH,
								});
							}
							else
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = base64Img
								});
							}
							// Written for every face that has image data, whatever bEyeRegist
							// says. The coordinates therefore appear in the log even when they are
							// not sent in the request.
							String logStr = "FACE_REGIST_INFO(right_x, right_y, left_x, left_y, center_upper_lip_x_position, center_upper_lip_y_position, face_x, face_y, face_w, face_h)=("
												+ regist_Face_info.eye.rightX.ToString()
												+ "," + regist_Face_info.eye.rightY.ToString()
												+ "," + regist_Face_info.eye.leftX.ToString()
												+ "," + regist_Face_info.eye.leftY.ToString()
												+ "," + regist_Face_info.eye.mouseX.ToString()
												+ "," + regist_Face_info.eye.mouseY.ToString()
                                                + "," + regist_Face_info.eye.facePosX.ToString()
                                                + "," + regist_Face_info.eye.facePosY.ToString()
                                                + "," + regist_Face_info.eye.facePosW.ToString()
                                                + "," + regist_Face_info.eye.facePosH.ToString()
												+ ")"; 
							// Logged at Debug level through CommonUtil, with the full method name
							// as the source.
							CommonUtil.Log("PersonRegist.JsonUtil.CreateJsonForRegistImg4", CommonUtil.Level.Debug, logStr);
						}
                    }
                    // 1件分登録（対象者分）
                    registArray.Add(new
                    {
                        last_name = regist_info.lastName,
                        first_name = regist_info.firstName,
                        age = regist_info.age,
                        sex = regist_info.sex,
                        remarks = regist_info.remarks,
                        registration_status = regist_info.registrationStatus,
                        matching_status = regist_info.matchingStatus,
                        sensitivity = regist_info.sensitivity,
                        category = regist_info.category,
                        matching_list_id = regist_info.matching_list_id,
                        display_status = regist_info.display_status,
                        faces = faces_regist_array.ToArray()    //照合対象人物の顔情報
                    });
                }

                // 対象者分
                json.sect_regist = registArray.ToArray();
                // The same data_count-as-given rule applies here: it is not checked against the
                // number of sect_regist entries.
                return json.ToString();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception :JsonUtil CreateJsonForRegistImg2");
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 登録通知属性情報更新I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="dataCount">登録件数(最大5000件)</param>
        /// <param name="regImagCondList">登録画像情報</param>
        /// <returns>登録通知属性情報更新I/F用のリクエスト電文</returns>
        public string CreateJsonForRegistAttr(string dataCount,
                                                     ArrayList regImagCondList)
        {
            // Sends only the person attributes, with no faces or image data. There is one entry
            // per RegImageCond, in list order.
            try
            {

                dynamic json = new DynamicJson();
                json.data_count = dataCount;
                json.check_key = GetCheckKey();
                // 複数登録時の対象者分「登録情報」の登録
                ArrayList dip_array = new ArrayList();
				// REQ-PR_TKY-050_対象者の追加または登録情報更新
                foreach (RegImageCond regist_info in regImagCondList)
                {
                    dip_array.Add(new
                    {
                        last_name = regist_info.lastName,
                        first_name = regist_info.firstName,
                        age = regist_info.age,
                        sex = regist_info.sex,
                        remarks = regist_info.remarks,
                        registration_status = regist_info.registrationStatus,
                        matching_status = regist_info.matchingStatus,
                        sensitivity = regist_info.sensitivity,
                        category = regist_info.category,
                        matching_list_id = regist_info.matching_list_id,
                        display_status = regist_info.display_status
                    });
                }
                // 対象者分
                json.sect_regist = dip_array.ToArray();

                // An empty list gives an empty sect_regist array, because the loop adds nothing.
                return json.ToString();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception :JsonUtil CreateJsonForRegistAttr");
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 顔画像登録Ｉ／Ｆ用のリクエスト電文作成
        /// </summary>
        /// <param name="dataCount">登録件数(最大5000件)</param>
        /// <param name="regImagCondList">登録画像情報</param>
        /// <returns>顔画像登録Ｉ／Ｆ用のリクエスト電文</returns>
        public string CreateJsonForRegistImg3(string dataCount, ArrayList regImagCondList)
        {
            // For the same input this produces the same JSON as CreateJsonForRegistImg2; only the
            // trace text on failure differs.
            try
            {
                dynamic json = new DynamicJson();
                // データ件数（最大5000件）
                json.data_count = dataCount;
                // 認証キー情報
                json.check_key = GetCheckKey();

                // 複数登録時の対象者分「登録情報」の登録
                ArrayList registArray = new ArrayList();

				// base64のバイナリ変換方式切替
				int intJpegRegist = CommonUtil.GetAsInt("JpegRegist");
				int intJpegQuality = CommonUtil.GetAsInt("JpegQuality");
                foreach (RegImageCond regist_info in regImagCondList)
                {
                    // 顔情報登録
                    // 顔情報の配列
                    ArrayList faces_regist_array = new ArrayList();
					string base64Img;

                    foreach (RegFaces regist_Face_info in regist_info.faces)
                    {
						if(regist_Face_info.imgBinary == null)
						{
							if (regist_Face_info.eye.bEyeRegist == true)
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = "",
									right_x = regist_Face_info.eye.rightX,
									right_y = regist_Face_info.eye.rightY,
									left_x  = regist_Face_info.eye.leftX,
									left_y  = regist_Face_info.eye.leftY,
									center_upper_lip_x_position  = regist_Face_info.eye.mouseX,
									center_upper_lip_y_position  = regist_Face_info.eye.mouseY
								});
							}
							else
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = ""
								});
							}
						}
						else
						{
							// Base64変換処理
							switch (intJpegRegist)
							{
								case 0:		//bmpで変換
									base64Img = ConvImageToBase64(regist_Face_info.imgBinary);
									break;
								default:	//Jpegで変換
									// JPEG branch, taken for any JpegRegist value other than 0.
									base64Img = ConvImageToJpegBase64_2(regist_Face_info.imgBinary, intJpegQuality);
									break;
							}

							if (regist_Face_info.eye.bEyeRegist == true)
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = base64Img,
									right_x = regist_Face_info.eye.rightX,
									right_y = regist_Face_info.eye.rightY,
									left_x  = regist_Face_info.eye.leftX,
									left_y  = regist_Face_info.eye.leftY,
									center_upper_lip_x_position  = regist_Face_info.eye.mouseX,
									center_upper_lip_y_position  = regist_Face_info.eye.mouseY
								});
							}
							else
							{
								faces_regist_array.Add(new
								{
									rt_alarm_matching_info_id = regist_Face_info.rtAlarmMatchingInfoId,
									img_id = regist_Face_info.imgId,
									regist_img = base64Img
								});
							}
						}
                    }
                    // 1件分登録（対象者分）
                    registArray.Add(new
                    {
                        last_name = regist_info.lastName,
                        first_name = regist_info.firstName,
                        age = regist_info.age,
                        sex = regist_info.sex,
                        remarks = regist_info.remarks,
                        registration_status = regist_info.registrationStatus,
                        matching_status = regist_info.matchingStatus,
                        sensitivity = regist_info.sensitivity,
                        category = regist_info.category,
                        matching_list_id = regist_info.matching_list_id,
                        display_status = regist_info.display_status,
                        faces = faces_regist_array.ToArray()    //照合対象人物の顔情報
                    });
                }

                // 対象者分
                json.sect_regist = registArray.ToArray();
                // The result is the same string shape CreateJsonForRegistImg2 returns, so either
                // builder can feed the same interface.
                return json.ToString();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception :JsonUtil CreateJsonForRegistImg3");
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// カメラ状態I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="startDate">現在時刻 yyyymmdd</param>
        /// <param name="range">カメラ稼働(100%、100%以外)</param>
        /// <param name="guidList">DBのGUIDリスト</param>
        /// <returns>カメラ状態I/F用のリクエスト電文</returns>
        public string CreateJsonForWaitTime(string startDate, 
                                            string range,
                                            ArrayList guidList)
        {
            // start_date and range are always written, even when empty, unlike the optional fields
            // of the search requests. sect_camera follows the present-only-when-non-empty rule.
            try
            {
                dynamic json = new DynamicJson();
                json.check_key = GetCheckKey();
                json.start_date = startDate;
                json.range = range;
                // GUIDの存在確認
                if (guidList != null && guidList.Count > 0)
                {
                    // GUIDリストを作成/格納する
                    ArrayList json_guid_all = new ArrayList();
                    for (int i = 0; i < guidList.Count; i++)
                    {
                        json_guid_all.Add(new { id = (string)guidList[i] });
                    }
                    json.sect_camera = json_guid_all.ToArray();
                }
                return json.ToString();
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }
        /// <summary>
        /// カメラ状態I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="guidList">DBのGUIDリスト</param>
        /// <returns>カメラ状態I/F用のリクエスト電文</returns>
        public string CreateJsonForWaitTimeCameraName(ArrayList guidList)
        {
            // The list is read without a null check. A null list throws and comes back as
            // FaceMatchingException, while an empty list sends an empty sect_camera array.
            // CreateJsonForWaitTime would omit the key in that case.
            try
            {
                dynamic json = new DynamicJson();
                // GUIDリストを作成/格納する
                ArrayList json_guid_all = new ArrayList();
                for (int i = 0; i < guidList.Count; i++)
                {
                    json_guid_all.Add(new { id = (string)guidList[i] });
                }
                json.sect_camera = json_guid_all.ToArray();
                return json.ToString();
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }
        /// <summary>
        /// 自動登録・警報時音声I/F用のリクエスト電文作成
        /// </summary>
        /// <param name="anyId">自動登録・警報音声で選択したデータの任意のID</param>
        /// <param name="ctrlId">自動登録・警報音声で選択した状態</param>
        /// <returns>自動登録・警報時音声I/F用のリクエスト電文</returns>
        public string CreateJsonForAnyNotice(string anyId, int ctrlId)
        {
            // Always describes exactly one item. count is fixed at 1, and anydata_info holds a
            // single object whose action is ctrlId as text; for example, ctrlId 2 gives "2".
            try
            {
                dynamic json = new DynamicJson();
                json.count = 1;
                ArrayList addArray = new ArrayList();
                addArray.Add(new
                            {
                                action = ctrlId.ToString(),
                                anydata_id = anyId
                            });

                json.anydata_info = addArray.ToArray();

                return json.ToString();
            }
            catch
            {
                // Failures return null instead of throwing, so callers must test the result before
                // posting it.
                return null;
            }
        }

		/// <summary>
		/// 認証のみ用のリクエスト電文作成
		/// </summary>
		/// <returns>認証のみ用のリクエスト電文</returns>
		public string CreateJsonOnlyAuth()
		{
            // No try block here, so an exception reaches the caller unwrapped rather than as
            // FaceMatchingException.
            string check_key = GetCheckKey();
            
            dynamic json = new DynamicJson();
			json.check_key = check_key;

			return json.ToString();
		}

        /// <summary>
        /// サーバ送信
        /// </summary>
        /// <param name="strUri">送信先URI</param>
        /// <param name="strJsonData">送信データ(JSON)</param>
        /// <param name="header">レスポンスヘッダ格納先</param>
        /// <returns>レスポンスデータ</returns>
		public string PostJson(string strUri, string strJsonData, InterfaceHeader header)
		{
			try
			{
                // Sends with the session ID returned by CommonUtil.GetSessionId.
                // PostJsonFaceSearch is the path for callers that supply their own.
                return PostJson(strUri, strJsonData, header, CommonUtil.GetSessionId());
			}
            catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
		}

        /// <summary>
        /// JSON送信
        /// </summary>
        /// <param name="strUri">URL文字列</param>
        /// <param name="strJsonData">JSON文字列</param>
        /// <param name="header">レスポンスヘッダ格納先</param>
        /// <param name="x_mddb_id">セッションID</param>
        /// <returns>レスポンスデータ</returns>
        public string PostJsonFaceSearch(string strUri, string strJsonData, InterfaceHeader header, string x_mddb_id)
        {
          try
          {
            string use_sessionID = x_mddb_id;
            // The header values are read after PostJson returns, so header must be the same object
            // PostJson filled. If a WebException came before the headers were copied,
            // XMddbSessionId still holds whatever the caller's object had, and that value is what
            // gets stored.
            string post_json = PostJson(strUri, strJsonData, header, use_sessionID);

            // 背景差分実行要求にて、レスポンスヘッダ 'X-Mddb-Session-Id' にユニークなIDをセットして返信
            // それ以外ではセットされない
            faceSearchSessionID = header.XMddbSessionId != null ? header.XMddbSessionId[0] : null;

            // faceSearchSessionID is static, so each call replaces the value left by the previous
            // one in any instance. A response without the header stores null.
            return post_json;
          }
          catch (Exception e)
          {
            System.Diagnostics.Trace.WriteLine("Exception :JsonUtil PostJsonFaceSearch");
            throw new FaceMatchingException(e);
          }
        }

        /// <summary>
        /// Shared sender: writes the body, reads the reply, and fills header. A WebException yields
        /// RES_NG and an empty or partial result instead of an exception.
        /// </summary>
        private string PostJson(string strUri, string strJsonData, InterfaceHeader header, string sessionId)
        {
            try
            {
                // A fresh request is built for every call; nothing is reused between sends.
                HttpWebRequest webClient = CreateWebClient(strUri, sessionId);
                // The body is encoded as UTF-8, matching the charset that CreateWebClient declares
                // in Content-Type.
                byte[] reqJsonData = Encoding.UTF8.GetBytes(strJsonData);

                Stream webStream = null;
                Stream webResStream = null;
                StreamReader resStreamReader = null;
                String responseText = "";
                try
                {
                    // Closing the request stream completes the body before GetResponse sends the
                    // request and waits for the reply. Setting the variable to null keeps the
                    // catch block from closing it a second time.
                    webStream = webClient.GetRequestStream();
                    webStream.Write(reqJsonData, 0, reqJsonData.Length);
                    webStream.Close();
                    webStream = null;
                    /*------------------HTTP送受信-------------------*/
                    WebResponse wRes = webClient.GetResponse();
                    webResStream = wRes.GetResponseStream();

                    // GetValues returns null for any header the response lacks. Each of these
                    // fields can therefore be null, and readers must check before indexing, as
                    // PostJsonFaceSearch does.
                    WebHeaderCollection resHeader = wRes.Headers;
                    header.Connection = resHeader.GetValues(InterfaceHeader.KEY_CONNECTION);
                    header.ContentLength = resHeader.GetValues(InterfaceHeader.KEY_CONTENT_LENGTH);
                    header.ContentType = resHeader.GetValues(InterfaceHeader.KEY_CONTENT_TYPE);
                    header.XErrorCode = resHeader.GetValues(InterfaceHeader.KEY_X_ERROR_CODE);
                    header.XMddbSessionId = resHeader.GetValues(InterfaceHeader.KEY_X_MDDB_SESSION_ID);
                    header.XStatus = resHeader.GetValues(InterfaceHeader.KEY_X_STATUS);
                    header.XIFVersion = resHeader.GetValues(InterfaceHeader.KEY_X_IFVERSION);
                    
                    /* レスポンスの読み出し */
                    resStreamReader = new StreamReader(webResStream, Encoding.UTF8);
                    // The whole reply is read as one UTF-8 string before anything is closed.
                    responseText = resStreamReader.ReadToEnd();
                    resStreamReader.Close();
                    webResStream.Close();
                    resStreamReader = null;
                    webResStream = null;

                    // Socketのクローズができるように設定
                    // ↓このWebRequestのリソースを開放し、TCPポートを１つ開ける
                    webClient.Abort();
                    // The Abort above releases the request's connection once the body has been
                    // read. Clearing the reference stops the catch block from aborting it again.
                    webClient = null;
                }
                catch (WebException we)
                {
                    // A WebException (an HTTP error status, a timeout or a refused connection) is
                    // not rethrown. XStatus becomes RES_NG, each stream still open is closed, and
                    // the method returns responseText, which is still empty when the failure came
                    // before the body was read.
                    header.XStatus = new string[]{ FaceMatchingConst.RES_NG };
                    if (we.Response != null)
                    {
                        we.Response.Close();
                    }
                    if (webClient != null)
                    {
                        webClient.Abort();
                    }
                    if (webStream != null)
                    {
                        webStream.Close();
                    }
                    if (resStreamReader != null)
                    {
                        resStreamReader.Close();
                    }
                    if (webResStream != null)
                    {
                        webResStream.Close();
                    }
                }
                // Callers must look at header.XStatus to tell a failed exchange from a genuinely
                // empty reply.
                return responseText;
            }
            catch (Exception e)
            {
                // Anything other than a WebException, such as a null header argument, is wrapped
                // in FaceMatchingException.
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// サーバレスポンスデータ(JSON)チェック
        /// </summary>
        /// <param name="responseData">サーバレスポンスデータ(JSON)</param>
        /// <returns>解析後データ</returns>
        public object JsonToDynamicData(string responseData)
		{
			try
			{
				// Null or empty text returns null rather than a parsed object, so callers must
				// handle a null result.
				if(string.IsNullOrEmpty(responseData))
				{
					return null;
				}

				// "null"を""に置き換え
				responseData = responseData.Replace("\"null\"", "\"\"");
				// The Replace above turns every quoted "null" string into an empty string; for
				// example, {"name":"null"} becomes {"name":""}. A bare JSON null without quotes is
				// left unchanged. Malformed JSON makes Parse throw, which ends in
				// FaceMatchingException.
				return DynamicJson.Parse(responseData);
			}
			catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
		}

        /// <summary>
        /// 画像読込
        /// </summary>
        /// <param name="value">URL</param>
        /// <returns>画像情報</returns>
		public BitmapImage ConvUriToImage(string value)
		{
			// Declared outside the try so the catch can still name the URI that failed.
			Uri imageUri = null;
            BitmapImage bi = null;
            try
            {
                // サムネイル画像と上書き保存エラーが発生するために、
                // サムネイル画像取得URIに画像更新用の文字列を付与する。
                // その作業用の乱数発生。"?"が必要な場合は"&"とする。
                String rndWord = "?";
                // The suffix joins with & when the URI already has a query string, and otherwise
                // starts one with ?.
                if (value.Contains("?"))
                {
                    rndWord = "&";
                }
                // Makes each request URI differ so that no cached copy is returned. The suffix is
                // the seconds and milliseconds of the UTC clock followed by three random numbers
                // from 0 to 99. At 07.123 s with draws 5, 42 and 9, it becomes ?thumb=071235429.
                rndWord = rndWord + "thumb=" + DateTime.UtcNow.ToString("ssfff") + rnd.Next(100) + rnd.Next(100) + rnd.Next(100);
                // URIの指定
                imageUri = new Uri(value + rndWord);
                bi = new BitmapImage();
                // ダウンロード中にエラー発生
                bi.DownloadFailed += new EventHandler<ExceptionEventArgs>(ImageLoadFailed);
                // ダウンロード成功
                bi.DownloadCompleted += new EventHandler(DownloadCompleted);
                // The handlers are attached before EndInit starts the download, so both the
                // finished and the failed case reach DownloadCompleted or ImageLoadFailed.
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.None;        // なしに変更
                // Together with the NoCacheNoStore policy below, this keeps both the WPF image
                // cache and the HTTP cache from serving an older image for the same address.
                bi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bi.UriCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);     // NoCacheNoStoreに変更
                bi.UriSource = imageUri;
                bi.EndInit();

                // The image is returned while it may still be downloading. It is frozen later, in
                // DownloadCompleted, not here.
                return bi;
            }
            catch (Exception e)
			{
                // Builds one timestamped trace line naming the URI that was being loaded.
                string DebugStr = "";
			    DebugStr = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff");
			    DebugStr += " ##### ConvUriToImage() Error:";

                if (bi != null)
                {
                    DebugStr = DebugStr + " bi.UriSource=" + bi.UriSource.ToString();
                }
                else if (imageUri != null)
                {
                    DebugStr = DebugStr + " imageUri=" + imageUri.ToString();
                }
                DebugStr = DebugStr + " Error=" + e.Message;
                System.Diagnostics.Trace.WriteLine(DebugStr);

                // On failure an empty BitmapImage is returned instead of null, so callers always
                // get an object to bind to.
                return new BitmapImage();
            }
		}

        /// <summary>
        /// 画像読込(顔登録時用ＵＲＩ)
        /// </summary>
        /// <param name="value">URL</param>
        /// <returns>画像情報</returns>
        public BitmapImage ConvUriToImageForFaceReg(string value)
        {
            Uri imageUri = null;
            BitmapImage bi = null;
            try
            {
                // Unlike ConvUriToImage, the URI is used as given: no cache-busting suffix is
                // added and no download handlers are attached.
                imageUri = new Uri(value);
                bi = new BitmapImage();

                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.None;        // なしに変更
                // DelayCreation defers decoding the image until it is first needed.
                bi.CreateOptions = BitmapCreateOptions.DelayCreation;

                bi.UriCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);     // NoCacheNoStoreに変更
                bi.UriSource = imageUri;
                bi.EndInit();

                // Frozen right away when possible, which makes the image read-only and usable from
                // threads other than the one that created it.
                if (bi.CanFreeze)
                {
                    bi.Freeze();
                }
                return bi;
            }
            catch (Exception e)
            {
                string DebugStr = "";
                DebugStr = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff");
                DebugStr += " ##### ConvUriToImageForFaceReg() Error:";

                if (bi != null)
                {
                    DebugStr = DebugStr + " bi.UriSource=" + bi.UriSource.ToString();
                }
                else if (imageUri != null)
                {
                    DebugStr = DebugStr + " imageUri=" + imageUri.ToString();
                }
                DebugStr = DebugStr + " Error=" + e.Message;
                System.Diagnostics.Trace.WriteLine(DebugStr);

                // Same fallback as ConvUriToImage: an empty BitmapImage instead of null.
                return new BitmapImage();
            }
        }

        /// <summary>URI変換処理（現在は処理を行っていない）</summary>
        /// <param name="orgUri">オリジナルURI</param>
        /// <returns>変換後Uri</returns>
        public String GetSmallImageUri(String orgUri)
        {
            // Returns the input unchanged, so callers get back exactly the URI they passed.
            return orgUri;
        }

        /// <summary>
        /// 画像読込用静的関数
        /// </summary>
        /// <param name="bitmap">ビットマップ</param>
        /// <returns>画像情報</returns>
		static BitmapImage ToBitmapSource(System.Drawing.Bitmap bitmap)
		{
			// A null bitmap gives null. Otherwise the GDI+ bitmap goes through an HBITMAP into a
			// WPF BitmapSource, is re-encoded as JPEG, and the JPEG bytes are loaded into a new
			// BitmapImage.
			if (bitmap == null)
			{
				return null;
			}

			IntPtr hBitmap = bitmap.GetHbitmap();
			BitmapSizeOptions sizeOptions = BitmapSizeOptions.FromEmptyOptions();
			BitmapSource source = Imaging.CreateBitmapSourceFromHBitmap(
					hBitmap, IntPtr.Zero, Int32Rect.Empty, sizeOptions);

			// Freezing makes the source read-only before the encoder takes its frame.
			source.Freeze();

			JpegBitmapEncoder encoder = new JpegBitmapEncoder();
			MemoryStream ms = new MemoryStream();

			BitmapImage information = new BitmapImage();

			encoder.Frames.Add(BitmapFrame.Create(source));
			encoder.Save(ms);

			information.BeginInit();
			// The BitmapImage reads a copy of the encoded bytes rather than the encoder's own
			// stream.
			information.StreamSource = new MemoryStream(ms.ToArray());
			information.EndInit();

			// Frozen so the result can be used from threads other than the one that built it.
			information.Freeze();

			return information;
		}

        /// <summary>
        /// 画像読み込み成功
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント引数</param>
		private void DownloadCompleted(object sender, EventArgs e)
		{
			// Runs when ConvUriToImage's download finishes. Freezing at this point makes the
			// completed image read-only and shareable across threads.
			BitmapImage bi = (BitmapImage)sender;
		    if (bi.CanFreeze)
		    {
		        bi.Freeze();
		    }
		}

        /// <summary>
        /// 画像読み込み失敗
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント引数</param>
		private void ImageLoadFailed(object sender, ExceptionEventArgs e)
		{
			BitmapImage bi = (BitmapImage)sender;
			
			// Logs the failing URI and the reason. It then raises ImageLoadError if anyone has
			// subscribed.
			Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + "  *****ImageReadError: "
													+ bi.UriSource
													+ " /message: "
													+ e.ErrorException.Message);
            if (ImageLoadError != null)
            {
                Trace.WriteLine("ImageLoadErrorRetry");
                // Subscribers receive this JsonUtil as sender and empty EventArgs, so they cannot
                // tell from the event which image failed.
                ImageLoadError.Invoke(this, new EventArgs());
            }
		}

        /// <summary>画像読み込み失敗のイベントハンドラを追加する</summary>
        public event EventHandler ImageLoadError;

        /// <summary>Base64形式⇒bitmap変換</summary>
        /// <param name="value">パス</param>
        /// <returns>情報画像</returns>
        public BitmapImage ConvBase64ToImage(string value)
		{
			try
			{
				// Decodes the base64 text into bytes and loads the image from them. Text that is
				// not valid base64 throws FormatException, which is wrapped in
				// FaceMatchingException.
				BitmapImage bi = new BitmapImage();
				bi.BeginInit();
				bi.StreamSource = new MemoryStream(System.Convert.FromBase64String(value));
				bi.EndInit();

                // Frozen so the decoded image can be handed to other threads.
                bi.Freeze();

				return bi;
			}
			catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
		}

        /// <summary>URL⇒base64形式データ変換</summary>
        /// <param name="imgUri">画像URI</param>
        /// <returns>base64形式データ</returns>
		public String ConvUriToBase64(string imgUri)
		{
			FileStream ImageFileStream = null;

			try
			{
                // Downloads the whole resource synchronously and encodes the bytes as they
                // arrived, without decoding the image. The server therefore receives the original
                // file format.
                WebClient myWebClient = new WebClient();
                byte[] imageBytes = myWebClient.DownloadData(imgUri);
    			return System.Convert.ToBase64String(imageBytes);
			}
			catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
			finally
			{
				if (ImageFileStream != null)
				{
					ImageFileStream.Close();
				}
			}

		}

        /// <summary>画像ファイル⇒base64変換</summary>
        /// <param name="bi">変換対象画像</param>
        /// <returns>base64</returns>
		public String ConvImageToBase64(BitmapImage bi)
		{
			try
			{
				// Re-encodes the bitmap as an uncompressed BMP, so the base64 text grows with
				// width times height. The face search, CreateJsonForRegistImg, and the JpegRegist
				// 0 case of the face registration builders all use it.
				var encoder = new BmpBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(bi));
                MemoryStream ms2 = new MemoryStream();
                encoder.Save(ms2);
				return System.Convert.ToBase64String(ms2.ToArray());
			}
			catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
		}

		/// <summary>画像ファイル⇒JPEG形式変換</summary>
		/// <param name="bi">変換対象画像</param>
		/// <returns>JPEG形式</returns>
		public String ConvImageToJpegBase64(BitmapImage bi)
		{
			try
			{
				// Same as ConvImageToBase64 but encoded as JPEG at the encoder's default quality,
				// which gives a smaller, lossy result.
				var encoder = new JpegBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(bi));
                MemoryStream ms2 = new MemoryStream();
                encoder.Save(ms2);
				return System.Convert.ToBase64String(ms2.ToArray());
			}
			catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
		}

		/// <summary>画像ファイル⇒JPEG形式変換,クォリティ指定付き</summary>
		/// <param name="bi">変換対象画像</param>
		/// <param name="quality">JPEGクォリティ</param>
		/// <returns>JPEG形式</returns>
		public String ConvImageToJpegBase64_2(BitmapImage bi, int quality)
		{
			try
			{
				var encoder = new JpegBitmapEncoder();
				// QualityLevel must lie between 1 and 100, or the encoder throws. The registration
				// builders pass the JpegQuality setting here.
				encoder.QualityLevel = quality;
				encoder.Frames.Add(BitmapFrame.Create(bi));
                MemoryStream ms2 = new MemoryStream();
                encoder.Save(ms2);
                // The bytes are copied out before the stream is closed, so the base64 conversion
                // below does not depend on the stream.
                byte[] targetImg = ms2.ToArray();
                ms2.Close();
                ms2.Dispose();
                ms2 = null;
                return System.Convert.ToBase64String(targetImg);
			}
			catch (Exception e)
			{
				throw new FaceMatchingException(e);
			}
		}

        /// <summary>
        /// 顔画像取得IFから画像を取得する
        /// </summary>
        /// <param name="imgId">画像ID</param>
        /// <returns>画像情報</returns>
        public BitmapImage GetImageFromBroker(string imgId)
        {
            // Declared outside the try so the catch can close a response that was already opened
            // when the failure happened.
            WebResponse wRes = null;
            try
            {
                dynamic json = new DynamicJson();
                // The kind is fixed at "2" for the broker request; GetImageFromFMNodeById lets the
                // caller choose it.
                json.kind = "2";
                json.img_matching_id = imgId;
                json.check_key = GetCheckKey();
                string requestStringData = json.ToString();

                XmlConfig.ServerInfo myBroker = XmlConfig.GetBrokerNode();
                // The URL is built from the broker node's address and port in the XML
                // configuration, plus the thumbnail interface key.
                string uri = CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_GET_THUMBNAIL_BROKER, myBroker.IpAddr, myBroker.Port);
                
                // 通信準備
                HttpWebRequest webClient = CreateWebClient(uri, null);
                Stream webStream = webClient.GetRequestStream();
                byte[] reqJsonData = Encoding.ASCII.GetBytes(requestStringData);
                webStream.Write(reqJsonData, 0, reqJsonData.Length);
                webStream.Close();

                // 通信
                wRes = webClient.GetResponse();
                Stream webResStream = wRes.GetResponseStream();

                // ヘッダ読込
                WebHeaderCollection resHeader = wRes.Headers;
                InterfaceHeader ifHeader = new InterfaceHeader();
                // Only X-Status is copied. If the response lacks it, GetValues yields null and the
                // [0] below throws, which ends in FaceMatchingException.
                ifHeader.XStatus = resHeader.GetValues(InterfaceHeader.KEY_X_STATUS);
                
                // Image化して返却（ヘッダのステータスがNGならno-image画像を返却）
                BitmapImage bi = new BitmapImage();
                // Any status other than RES_NG is treated as success, and the body is read as
                // image bytes.
                if (FaceMatchingConst.RES_NG != ifHeader.XStatus[0])
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Reads in 32 KB chunks until Read returns 0, which marks the end of the
                        // body.
                        byte[] buf = new byte[32768];
                        while (true)
                        {
                            int bytesRead = webResStream.Read(buf, 0, buf.Length);
                            if (bytesRead <= 0)
                            {
                                break;
                            }
                            ms.Write(buf, 0, bytesRead);
                        }

                        // Rewinds so the BitmapImage decodes from the first byte. Otherwise the
                        // stream would sit at its end after the copy.
                        ms.Seek(0, SeekOrigin.Begin);

                        // ↓以下でクローズできるように変更
                        bi.BeginInit();
                        // OnLoad decodes the whole image during EndInit, which is what allows the
                        // MemoryStream to be closed right after.
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.StreamSource = ms;
                        bi.EndInit();
                        bi.Freeze();
                        buf = null;
                        ms.Close();
                    }
                }
                else
                {
                    bi.BeginInit();
                    // On RES_NG a placeholder image loaded from a relative URI is returned instead
                    // of throwing.
                    bi.UriSource = new Uri("gender_unknown_2.png", UriKind.Relative);
                    bi.EndInit();
                }
                // Socketのクローズができるように設定
                webResStream.Close();
                // Closing the response stream and the response, then aborting the request,
                // releases the connection before the image is returned.
                wRes.Close();
                webClient.Abort();              // ↓このWebRequestのリソースを開放し、TCPポートを１つ開ける
                webClient = null;

                return bi;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception :JsonUtil GetImageFromBroker");
                if (wRes != null)
                {
                    wRes.Close();
                }
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 顔画像取得IFから画像を取得する
        /// </summary>
        /// <param name="imgId">画像ID</param>
        /// <param name="kind">取得種別</param>
        /// <param name="serverAddr">サーバアドレス</param>
        /// <returns>画像情報</returns>
        public BitmapImage GetImageFromFMNodeById(string imgId, int kind, string serverAddr)
        {
            // Follows the same flow as GetImageFromBroker, but with the caller's kind and a URL
            // built from serverAddr.
            WebResponse wRes = null;
            try
            {
                dynamic json = new DynamicJson();
                json.kind = kind.ToString();
                json.img_matching_id = imgId;
                json.check_key = GetCheckKey();
                string requestStringData = json.ToString();

                String uri = "http://" + serverAddr + ParameterInfo.GetParameterSelectKey(ParameterInfo.KEY1_IF_URL, ParameterInfo.KEY2_GET_THUMBNAIL_FMNODE);


                // 通信準備
                HttpWebRequest webClient = CreateWebClient(uri, null);
                Stream webStream = webClient.GetRequestStream();
                byte[] reqJsonData = Encoding.ASCII.GetBytes(requestStringData);
                webStream.Write(reqJsonData, 0, reqJsonData.Length);
                webStream.Close();

                // 通信
                wRes = webClient.GetResponse();
                Stream webResStream = wRes.GetResponseStream();

                // ヘッダ読込
                WebHeaderCollection resHeader = wRes.Headers;
                InterfaceHeader ifHeader = new InterfaceHeader();
                // As in GetImageFromBroker, a missing X-Status header leaves XStatus null, and
                // indexing it below fails the call.
                ifHeader.XStatus = resHeader.GetValues(InterfaceHeader.KEY_X_STATUS);

                // Image化して返却（ヘッダのステータスがNGならno-image画像を返却）
                BitmapImage bi = new BitmapImage();
                if (FaceMatchingConst.RES_NG != ifHeader.XStatus[0])
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        byte[] buf = new byte[32768];
                        while (true)
                        {
                            int bytesRead = webResStream.Read(buf, 0, buf.Length);
                            if (bytesRead <= 0)
                            {
                                break;
                            }
                            ms.Write(buf, 0, bytesRead);
                        }

                        // Rewinds the copied body so decoding starts at the first byte.
                        ms.Seek(0, System.IO.SeekOrigin.Begin);

                        // ↓以下でクローズできるように変更
                        bi.BeginInit();
                        // OnLoad decodes during EndInit, so the using block may dispose the stream
                        // afterwards.
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.StreamSource = ms;
                        bi.EndInit();
                        bi.Freeze();

                        // BitmapCacheOption.OnLoad設定後はストリームクローズしても画像が消えずに表示可能。
                    }
                }
                else
                {
                    bi.BeginInit();
                    // Placeholder image returned when the node answers with RES_NG.
                    bi.UriSource = new Uri("gender_unknown_2.png", UriKind.Relative);
                    bi.EndInit();
                }
                // Socketのクローズができるように設定
                webResStream.Close();
                wRes.Close();
                webClient.Abort();              // ↓このWebRequestのリソースを開放し、TCPポートを１つ開ける
                webClient = null;

                return bi;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception :JsonUtil GetImageFromFMNodeById");
                if (wRes != null)
                {
                    wRes.Close();
                }
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// 通信用共通処理
        /// </summary>
        /// <param name="url">接続先URL</param>
        /// <param name="sessionId">セッションID</param>
        /// <returns>リクエスト</returns>
        private HttpWebRequest CreateWebClient(string url, string sessionId)
        {
            // Sets up every POST this class sends. The session header, user agent, content type
            // and timeout are all applied here, so changes affect PostJson and both image
            // fetchers.
            try
            {
                //URLのポート番号取得と接続先URL指定
                HttpWebRequest webClient = (HttpWebRequest)HttpWebRequest.Create(url);

                // ProxyException回避のため、HTTP通信時のみProxyを利用しない設定
                // 親がStopのままWebRequestをGETすると、Proxyを取得しようとしてアプリが異常停止するバグ問題修正
                webClient.Proxy = null;


                // Without this setting, the request would first send only headers with Expect:
                // 100-continue and wait for the server's go-ahead before sending the body. The
                // setting lives on the ServicePoint, so it applies to every request to the same
                // host.
                webClient.ServicePoint.Expect100Continue = false;              // HTTPヘッダの[Expect: 100-countinue]無効化
                webClient.Method = "POST";
                // UserAgent格納変数にセット（実行ファイルバージョンを付与）
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                String vStr = myAssembly.GetName().Version.ToString();
                // The user agent is the configured name, a slash, and the running assembly's
                // four-part version number.
                webClient.UserAgent = XmlConfig.GetXmlConfigInfo(XmlConfig.REQ_USERAGENT) + "/" + vStr;
                webClient.ContentType = "application/json; charset=UTF-8";
                // KeepAlive false closes the connection after each exchange, in line with the
                // Abort calls made after every response.
                webClient.KeepAlive = false;
                // セッションIDセット
                webClient.Headers.Add("X-Mddb-Session-Id", sessionId);

                // 通信タイムアウト値設定
                string strReqTimeout = XmlConfig.GetXmlConfigInfo(XmlConfig.REQ_TIMEOUT);
                // Timeout in milliseconds, 30000 by default, applied to GetRequestStream and
                // GetResponse. A configured value must be an integer, otherwise int.Parse throws
                // and FaceMatchingException follows.
                Int32 reqTimeout = 30000;
                if (!string.IsNullOrEmpty(strReqTimeout))
                {
                    reqTimeout = int.Parse(strReqTimeout);
                }
                webClient.Timeout = reqTimeout;
                return webClient;
            }
            catch (Exception e)
            {
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>Checkkey取得</summary>
        /// <returns>Checkkey</returns>
        public static String GetCheckKey()
        {
            // Returns the static value stored by SetCheckKey, or null if SetCheckKey has not run
            // yet. All instances share this value.
            return check_key;
        }

        /// <summary>Checkkey設定</summary>
        /// <param name="sServerIpAddr">サーバIPアドレス</param>
        public static void SetCheckKey(string sServerIpAddr)
        {
			// Picks the network card whose address best matches the server address. The key
			// therefore changes if a different card wins the match.
			String sMacAddress = GetMacAddress(sServerIpAddr);
            BlowFishCS.BlowFish oBlowFish = new BlowFishCS.BlowFish(sKey);
			// The BlowFish CBC output replaces the shared key used by every later request from any
			// instance.
			check_key = oBlowFish.Encrypt_CBC(sMacAddress);
        }

        private static string GetMacAddress(string sServerIpAddr)
        {
		    // Returned unchanged when no interface address matches even the first character of the
		    // server address.
		    string address = "000000000000";
			NetworkInterface[] arrNi = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
			// Length of the longest common prefix seen so far between the server address text and
			// any interface address.
			int iCnt = 0;
			foreach (NetworkInterface objNic in arrNi)
			{
				// Loopback and tunnel interfaces are skipped, so their addresses can never win the
				// match.
				if (objNic.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
					objNic.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
				{
					continue;
				}
				IPInterfaceProperties props = objNic.GetIPProperties();
				if (props == null)
				{
					continue;
				}
				foreach (UnicastIPAddressInformation addr in props.UnicastAddresses)
				{
					string s = addr.Address.ToString();
					int p;
					// Counts the leading characters the two strings share, stopping at the first
					// difference or at the end of the shorter string. Strings that agree in their
					// first 10 characters give 10; strings that differ at the second character
					// give 1.
					for (p = 0; p < sServerIpAddr.Length && p < s.Length; ++p)
					{
						if (sServerIpAddr[p] != s[p])
						{
							break;
						}
					}
					// The comparison is strictly greater, so on a tie the first interface found
					// keeps the win. IPv4 and IPv6 addresses are both compared as plain text.
					if (iCnt < p)
					{
						iCnt = p;
						// Stores the MAC of the interface owning the best-matching address, in
						// PhysicalAddress.ToString form: uppercase hex digits without separators.
						address = objNic.GetPhysicalAddress().ToString();
					}
				}
			}
			// The miss is only traced; the fallback value is still returned, and SetCheckKey
			// encrypts it.
			if (iCnt == 0)
			{
				Trace.WriteLine("FaceSearchMonitor : JsonUtil GetMacAddress Error MACアドレス取得失敗");
			}
			return address;
        }
    }
}
