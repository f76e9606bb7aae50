using System;
using System.Collections.Generic;
using MPOSUploader.Dao;
using Veldevel.Database.Model;

namespace MPOSUploader.API
{
    /// <summary>
    /// All request and response shapes are nested here, so outside code names them as
    /// ServerAPIClass.SV_REQ_01 and so on. Every SV_REQ type inherits the three REQSA fields and
    /// every SV_RES type inherits the RESSA fields, so a type with an empty body still carries
    /// those.
    /// </summary>
    public class ServerAPIClass
    {
        #region 공통 객체

        #region 요청 전문(SA Type)
        /// <summary>
        /// Common request header. Each request type below derives from it, so these three values
        /// are part of every request even when the derived class adds nothing.
        /// </summary>
        public class REQSA
        {
            public String appKeyID { get; set; }            // 앱키(사업자당 1개)
            public String companynum { get; set; }          // 사업자번호
            /// <summary>
            /// deviceID is separate from the tempDeviceID that ComnVO adds; the two properties are
            /// independent.
            /// </summary>
            public String deviceID { get; set; }            // 기기ID : 단말기에서 생성
        }
        #endregion

        #region 응답 전문(SA Type)
        /// <summary>
        /// Common response shape. Nothing here fills fieldValue or cause, so both stay null unless
        /// the response sets them.
        /// </summary>
        public class RESSA
        {
            public String resultCode { get; set; }      // 결과코드
            public String resultMsg { get; set; }       // 결과 메시지
            public String fieldValue { get; set; }      // 필드 검증오류발생시 필드명
            public Cause cause { get; set; }            // 에러발생시 오류 원인 정보

            public bool isSuccess()
            {
                return false;
            }
        }
        #endregion

        #region 오류 메세지
        /// <summary>
        /// Error detail referenced from RESSA.cause; a response without it leaves cause null.
        /// </summary>
        public class Cause
        {
            public String code { get; set; }        // 오류코드
            public String message { get; set; }     // 오류 메세지
        }
        #endregion

        #endregion

        #region SV_REQ_01
        /// <summary>
        /// 상품 처음 동기화(요청)
        /// </summary>
        public class SV_REQ_01 : REQSA
        {

        }
        #endregion

        #region SV_RES_01
        /// <summary>
        /// 상품 처음 동기화(응답)
        /// </summary>
        public class SV_RES_01 : RESSA
        {
            /// <summary>
            /// The first product sync returns a file path rather than inline rows; SV_RES_02 has
            /// the same shape.
            /// </summary>
            public String FilePath { get; set; }            // 파일 경로
        }
        #endregion

        #region SV_REQ_02
        /// <summary>
        /// 상품 증분 동기화
        /// </summary>
        public class SV_REQ_02 : REQSA
        {

        }
        #endregion

        #region SV_RES_02
        /// <summary>
        /// 상품 증분 동기화(응답)
        /// </summary>
        public class SV_RES_02 : RESSA
        {
            public String FilePath { get; set; }            // 파일 경로
        }
        #endregion

        #region SV_REQ_03
        /// <summary>
        /// 사업자번호 검증
        /// </summary>
        public class SV_REQ_03 : REQSA
        {
            /// <summary>
            /// businessnum is separate from the inherited companynum, so this request carries both
            /// business number fields.
            /// </summary>
            public String businessnum { get; set; }         // 사업자번호
        }
        #endregion

        #region SV_RES_03
        /// <summary>
        /// 사업자번호 검증
        /// </summary>
        public class SV_RES_03 : RESSA
        {

        }
        #endregion

        #region SV_REQ_04
        /// <summary>
        /// 카테고리 처음 동기화
        /// </summary>
        public class SV_REQ_04 : REQSA
        {

        }
        #endregion

        #region SV_RES_04
        /// <summary>
        /// 카테고리 처음 동기화
        /// </summary>
        public class SV_RES_04 : RESSA
        {

        }
        #endregion

        #region SV_REQ_05
        /// <summary>
        /// 관리자 비밀번호 조회
        /// </summary>
        public class SV_REQ_05 : REQSA
        {
            public String businessnum { get; set; }         // 사업자번호
        }
        #endregion

        #region SV_RES_05
        /// <summary>
        /// 관리자 비밀번호 조회
        /// </summary>
        public class SV_RES_05 : RESSA
        {

        }
        #endregion

        #region SV_REQ_06
        /// <summary>
        /// 사원 처음 동기화
        /// </summary>
        public class SV_REQ_06 : REQSA
        {

        }
        #endregion

        #region SV_RES_06
        /// <summary>
        /// 사원 처음 동기화
        /// </summary>
        public class SV_RES_06 : RESSA
        {

        }
        #endregion

        #region SV_REQ_07
        /// <summary>
        /// 사원 증분 동기화
        /// </summary>
        public class SV_REQ_07 : REQSA
        {

        }
        #endregion

        #region SV_RES_07
        /// <summary>
        /// 사원 증분 동기화
        /// </summary>
        public class SV_RES_07 : RESSA
        {

        }
        #endregion

        #region SV_REQ_08
        /// <summary>
        /// 테이블 처음 동기화
        /// </summary>
        public class SV_REQ_08 : REQSA
        {

        }
        #endregion

        #region SV_RES_08
        /// <summary>
        /// 테이블 처음 동기화
        /// </summary>
        public class SV_RES_08 : RESSA
        {

        }
        #endregion

        #region SV_REQ_09
        /// <summary>
        /// 테이블 증분 동기화
        /// </summary>
        public class SV_REQ_09 : REQSA
        {

        }
        #endregion

        #region SV_RES_09
        /// <summary>
        /// 테이블 증분 동기화
        /// </summary>
        public class SV_RES_09 : RESSA
        {

        }
        #endregion

        #region SV_REQ_10
        /// <summary>
        /// 프린터 처음 동기화
        /// </summary>
        public class SV_REQ_10 : REQSA
        {

        }
        #endregion

        #region SV_RES_10
        /// <summary>
        /// 프린터 처음 동기화
        /// </summary>
        public class SV_RES_10 : RESSA
        {

        }
        #endregion

        #region SV_REQ_11
        /// <summary>
        /// 프린터 증분 동기화
        /// </summary>
        public class SV_REQ_11 : REQSA
        {

        }
        #endregion

        #region SV_RES_11
        /// <summary>
        /// 프린터 증분 동기화
        /// </summary>
        public class SV_RES_11 : RESSA
        {

        }
        #endregion

        #region SV_REQ_12
        /// <summary>
        /// 프린터 그룹 처음 동기화
        /// </summary>
        public class SV_REQ_12 : REQSA
        {

        }
        #endregion

        #region SV_RES_12
        /// <summary>
        /// 프린터 그룹 처음 동기화
        /// </summary>
        public class SV_RES_12 : RESSA
        {

        }
        #endregion

        #region SV_REQ_13
        /// <summary>
        /// 고정 코드 처음 동기화
        /// </summary>
        public class SV_REQ_13 : REQSA
        {

        }
        #endregion

        #region SV_RES_13
        /// <summary>
        /// 고정 코드 처음 동기화
        /// </summary>
        public class SV_RES_13 : RESSA
        {

        }
        #endregion

        #region SV_REQ_14
        /// <summary>
        /// 속성 그룹 처음 동기화
        /// </summary>
        public class SV_REQ_14 : REQSA
        {

        }
        #endregion

        #region SV_RES_14
        /// <summary>
        /// 속성 그룹 처음 동기화
        /// </summary>
        public class SV_RES_14 : RESSA
        {

        }
        #endregion

        #region SV_REQ_15
        /// <summary>
        /// 속성 처음 동기화
        /// </summary>
        public class SV_REQ_15 : REQSA
        {

        }
        #endregion

        #region SV_RES_15
        /// <summary>
        /// 속성 처음 동기화
        /// </summary>
        public class SV_RES_15 : RESSA
        {

        }
        #endregion

        #region SV_REQ_16
        /// <summary>
        /// 속성 리스트 처음 동기화
        /// </summary>
        public class SV_REQ_16 : REQSA
        {

        }
        #endregion

        #region SV_RES_16
        /// <summary>
        /// 속성 리스트 처음 동기화
        /// </summary>
        public class SV_RES_16 : RESSA
        {

        }
        #endregion

        #region SV_REQ_17
        /// <summary>
        /// 주문 업로드 및 확정
        /// </summary>
        public class SV_REQ_17 : REQSA
        {
            /// <summary>
            /// The six lists travel side by side in one request. Each defaults to null, so code
            /// that reads them must handle a list that was never set. SV_RES_30 returns the same
            /// six list types, so orders come back in the shape they were uploaded in.
            /// </summary>
            public List<Order> OrderList { get; set; }
            public List<OrderProduct> OrderproductList { get; set; }
            public List<OrderOption> OrderoptionList { get; set; }
            public List<OrderOptionDetail> OrderoptiondetailList { get; set; }
            public List<OrderPayment> OrderpaymentList { get; set; }
            public List<OrderPrintRow> OrderprintrowList { get; set; }
        }
        #endregion

        #region SV_RES_17
        /// <summary>
        /// 주문 업로드 및 확정(응답)
        /// </summary>
        public class SV_RES_17 : RESSA
        {

        }
        #endregion

        #region SV_REQ_18
        /// <summary>
        /// 카테고리 증분 동기화
        /// </summary>
        public class SV_REQ_18 : REQSA
        {
        }
        #endregion

        #region SV_RES_18
        /// <summary>
        /// 카테고리 증분 동기화
        /// </summary>
        public class SV_RES_18 : RESSA
        {
        }
        #endregion
        #region SV_REQ_19
        /// <summary>
        /// 프린터출력그룹 처음 동기화
        /// </summary>
        public class SV_REQ_19 : REQSA
        {
        }
        #endregion

        #region SV_RES_19
        /// <summary>
        /// 프린터출력그룹 처음 동기화
        /// </summary>
        public class SV_RES_19 : RESSA
        {
        }
        #endregion
        #region SV_REQ_20
        /// <summary>
        /// 프린터출력그룹 증분 동기화
        /// </summary>
        public class SV_REQ_20 : REQSA
        {
        }
        #endregion

        #region SV_RES_20
        /// <summary>
        /// 프린터출력그룹 증분 동기화
        /// </summary>
        public class SV_RES_20 : RESSA
        {
        }
        #endregion

        #region SV_REQ_21
        /// <summary>
        /// 고정코드 증분 동기화
        /// </summary>
        public class SV_REQ_21 : REQSA
        {
        }
        #endregion

        #region SV_RES_21
        /// <summary>
        /// 고정코드 증분 동기화
        /// </summary>
        public class SV_RES_21 : RESSA
        {
        }
        #endregion

        #region SV_REQ_22
        /// <summary>
        /// 속성 그룹 증분 동기화
        /// </summary>
        public class SV_REQ_22 : REQSA
        {
        }
        #endregion

        #region SV_RES_22
        /// <summary>
        /// 속성 그룹 증분 동기화
        /// </summary>
        public class SV_RES_22 : RESSA
        {
        }
        #endregion

        #region SV_REQ_23
        /// <summary>
        /// 속성 증분 동기화
        /// </summary>
        public class SV_REQ_23 : REQSA
        {
        }
        #endregion

        #region SV_RES_23
        /// <summary>
        /// 속성 증분 동기화
        /// </summary>
        public class SV_RES_23 : RESSA
        {
        }
        #endregion

        #region SV_REQ_24
        /// <summary>
        /// 속성리스트 증분 동기화
        /// </summary>
        public class SV_REQ_24 : REQSA
        {
        }
        #endregion

        #region SV_RES_24
        /// <summary>
        /// 속성리스트 증분 동기화
        /// </summary>
        public class SV_RES_24 : RESSA
        {
        }
        #endregion

        #region SV_REQ_25
        /// <summary>
        /// 중계센터 정보 조회
        /// </summary>
        public class SV_REQ_25 : REQSA
        {
        }
        #endregion

        #region SV_RES_25
        /// <summary>
        /// 중계센터 정보 조회
        /// </summary>
        public class SV_RES_25 : RESSA
        {
        }
        #endregion

        #region SV_REQ_26
        /// <summary>
        /// 상품 설정값 수정
        /// </summary>
        public class SV_REQ_26 : REQSA
        {
        }
        #endregion

        #region SV_RES_26
        /// <summary>
        /// 상품 설정값 수정
        /// </summary>
        public class SV_RES_26 : RESSA
        {
        }
        #endregion

        #region SV_REQ_27
        /// <summary>
        /// 선택옵션리마크 증분 동기화
        /// </summary>
        public class SV_REQ_27 : REQSA
        {
        }
        #endregion

        #region SV_RES_27
        /// <summary>
        /// 선택옵션리마크 증분 동기화
        /// </summary>
        public class SV_RES_27 : RESSA
        {
        }
        #endregion

        #region SV_REQ_28
        /// <summary>
        /// 프린터 세팅 정보 처음 동기화
        /// </summary>
        public class SV_REQ_28 : REQSA
        {
        }
        #endregion

        #region SV_RES_28
        /// <summary>
        /// 프린터 세팅 정보 처음 동기화
        /// </summary>
        public class SV_RES_28 : RESSA
        {
        }
        #endregion

        #region SV_REQ_29
        /// <summary>
        /// 프린터 세팅 정보 증분 동기화
        /// </summary>
        public class SV_REQ_29 : REQSA
        {
        }
        #endregion

        #region SV_RES_29
        /// <summary>
        /// 프린터 세팅 정보 증분 동기화
        /// </summary>
        public class SV_RES_29 : RESSA
        {
        }
        #endregion

        #region SV_REQ_30
        /// <summary>
        /// 날짜별 주문 다운로드 및 확정
        /// </summary>
        public class SV_REQ_30 : REQSA
        {
            /// <summary>
            /// Both dates are plain strings; this type checks neither their format nor that
            /// startdate comes before enddate.
            /// </summary>
            public string startdate { get; set; }
            public string enddate { get; set; }
        }
        #endregion

        #region SV_RES_30
        /// <summary>
        /// 날짜별 주문 다운로드 및 확정
        /// </summary>
        public class SV_RES_30 : RESSA
        {
            /// <summary>
            /// Same six list types as SV_REQ_17; any of them stays null when the response leaves it
            /// out.
            /// </summary>
            public List<Order> OrderList { get; set; }
            public List<OrderProduct> OrderproductList { get; set; }
            public List<OrderOption> OrderoptionList { get; set; }
            public List<OrderOptionDetail> OrderoptiondetailList { get; set; }
            public List<OrderPayment> OrderpaymentList { get; set; }
            public List<OrderPrintRow> OrderprintrowList { get; set; }
        }
        #endregion

        #region SV_REQ_31
        /// <summary>
        /// 고객 정보 처음 출력 설정 동기화
        /// </summary>
        public class SV_REQ_31 : REQSA
        {
        }
        #endregion

        #region SV_RES_31
        /// <summary>
        /// 고객 정보 처음 출력 설정 동기화
        /// </summary>
        public class SV_RES_31 : RESSA
        {
        }
        #endregion

        #region SV_REQ_32
        /// <summary>
        /// 고객 정보 증분 출력 설정 동기화
        /// </summary>
        public class SV_REQ_32 : REQSA
        {
        }
        #endregion

        #region SV_RES_32
        /// <summary>
        /// 고객 정보 증분 출력 설정 동기화
        /// </summary>
        public class SV_RES_32 : RESSA
        {
        }
        #endregion

        #region SV_REQ_33
        /// <summary>
        /// 서버 주문번호 동기화
        /// </summary>
        public class SV_REQ_33 : REQSA
        {
        }
        #endregion

        #region SV_RES_33
        /// <summary>
        /// 서버 주문번호 동기화
        /// </summary>
        public class SV_RES_33 : RESSA
        {
        }
        #endregion

        #region SV_REQ_34
        /// <summary>
        /// 서버 주문시퀀스 동기화
        /// </summary>
        public class SV_REQ_34 : REQSA
        {
        }
        #endregion

        #region SV_RES_34
        /// <summary>
        /// 서버 주문시퀀스 동기화
        /// </summary>
        public class SV_RES_34 : RESSA
        {
        }
        #endregion

        #region SV_REQ_38
        /// <summary>
        /// 반품취소 접수건 정보 요청
        /// </summary>
        public class SV_REQ_38 : REQSA
        {
        }
        #endregion

        #region SV_RES_38
        /// <summary>
        /// 반품취소 접수건 정보 요청
        /// </summary>
        public class SV_RES_38 : RESSA
        {
        }
        #endregion

        #region SV_REQ_39
        /// <summary>
        /// 반품취소 접수건 정보 삭제
        /// </summary>
        public class SV_REQ_39 : REQSA
        {
        }
        #endregion

        #region SV_RES_39
        /// <summary>
        /// 반품취소 접수건 정보 삭제
        /// </summary>
        public class SV_RES_39 : RESSA
        {
        }
        #endregion

        #region SV_REQ_40
        /// <summary>
        /// 프린터그룹 증분동기화
        /// </summary>
        public class SV_REQ_40 : REQSA
        {
        }
        #endregion

        #region SV_RES_40
        /// <summary>
        /// 프린터그룹 증분동기화
        /// </summary>
        public class SV_RES_40 : RESSA
        {
        }
        #endregion

        #region SV_REQ_41
        /// <summary>
        /// 프린터출력그룹 증분동기화
        /// </summary>
        public class SV_REQ_41 : REQSA
        {
        }
        #endregion

        #region SV_RES_41
        /// <summary>
        /// 프린터출력그룹 증분동기화
        /// </summary>
        public class SV_RES_41 : RESSA
        {
        }
        #endregion

        #region SV_REQ_42
        /// <summary>
        /// 앱 처음 설치
        /// </summary>
        public class SV_REQ_42 : REQSA
        {
        }
        #endregion

        #region SV_RES_42
        /// <summary>
        /// 앱 처음 설치
        /// </summary>
        public class SV_RES_42 : RESSA
        {
        }
        #endregion


        #region SV_REQ_43
        /// <summary>
        /// 시스템 처음 동기화
        /// </summary>
        public class SV_REQ_43 : REQSA
        {
            /// <summary>
            /// These identifiers come on top of the inherited companynum, so the business number
            /// can appear twice with different names.
            /// </summary>
            public String businessnum { get; set; }         // 사업자번호
            public String businessname { get; set; }         // 사업자명
            public String storecode { get; set; }         // 매장 코드
            public String fixedcode { get; set; }         // 고정코드
        }
        #endregion

        #region SV_RES_43
        /// <summary>
        /// 시스템 처음 동기화
        /// </summary>
        public class SV_RES_43 : RESSA
        {
        }
        #endregion


        #region SV_REQ_44
        /// <summary>
        /// 비밀번호 조회 요청
        /// </summary>
        public class SV_REQ_44 : REQSA
        {
            public String userno { get; set; }         // 사원번호
        }
        #endregion

        #region SV_RES_44
        /// <summary>
        /// 비밀번호 조회 요청
        /// </summary>
        public class SV_RES_44 : RESSA
        {
            /// <summary>
            /// The password comes back as a plain string field.
            /// </summary>
            public String userpassword { get; set; }         // 비밀번호
        }
        #endregion


        #region SV_REQ_45
        public class SV_REQ_45 : REQSA
        {
        }
        #endregion

        #region SV_RES_45
        public class SV_RES_45 : RESSA
        {
        }
        #endregion

        #region SV_REQ_46
        /// <summary>
        /// 운송용 바코드 조회
        /// </summary>
        public class SV_REQ_46 : REQSA
        {
        }
        #endregion

        #region SV_RES_46
        /// <summary>
        /// 운송용 바코드 조회
        /// </summary>
        public class SV_RES_46 : RESSA
        {
        }
        #endregion

        #region SV_REQ_47
        /// <summary>
        /// 공시 기가 체크 요청
        /// </summary>
        public class SV_REQ_47 : REQSA
        {
            public string checkdate { get; set; }
        }
        #endregion


        #region SV_REQ_48
        /// <summary>
        /// 외부주문업로드
        /// </summary>
        public class SV_REQ_48 : REQSA
        {
            /// <summary>
            /// External orders go up as this list and come back in SV_RES_49 as the same
            /// ExternOrder list type.
            /// </summary>
            public List<ExternOrder> ExternOrderList { get; set; }
        }
        #endregion

        #region SV_RES_48
        /// <summary>
        /// 외부주문업로드
        /// </summary>
        public class SV_RES_48 : RESSA
        {
        }
        #endregion



        #region SV_REQ_49
        /// <summary>
        /// 외부주문다운로드
        /// </summary>
        public class SV_REQ_49 : REQSA
        {
        }
        #endregion

        #region SV_RES_49
        /// <summary>
        /// 외부주문다운로드
        /// </summary>
        public class SV_RES_49 : RESSA
        {
            public List<ExternOrder> ExternOrderList { get; set; }
        }
        #endregion



        #region SV_REQ_50
        /// <summary>
        /// 외부주문접수Popup
        /// </summary>
        public class SV_REQ_50 : REQSA
        {
            /// <summary>
            /// prompt is the only field added to the common header.
            /// </summary>
            public string prompt { get; set; }
        }
        #endregion

        #region SV_RES_50
        /// <summary>
        /// 외부주문접수Popup
        /// </summary>
        public class SV_RES_50 : RESSA
        {
        }
        #endregion

        #region ComnVO
        /// <summary>
        /// 공통 기본 VO
        /// </summary>
        public class ComnVO : REQSA
        {
            /// <summary>
            /// tempDeviceID is its own property; setting it does not change the inherited deviceID.
            /// </summary>
            public String tempDeviceID { get; set; }			// 기기ID : 단말기에서 생성

            /// <summary>
            /// Only appKeyID and deviceID are printed; companynum and tempDeviceID are left out. A
            /// null value prints as an empty string.
            /// </summary>
            override public string ToString()
            {
                return "[ComnVO] appKeyID: " + appKeyID + ", deviceID: " + deviceID;
            }
        }
        #endregion

        #region Notice_Req
        public class Notice_Req : ComnVO
        {
            /// <summary>
            /// pageNo is a string, so the code that fills it decides how numbers are written.
            /// </summary>
            public string pageNo { get; set; }              /* page number*/
        }
        #endregion

        #region NoticeDetail_Req
        public class NoticeDetail_Req : ComnVO
        {
            /// <summary>
            /// noticeSeq is a string here but a long in ReqAppInfo_Res, so passing one into the
            /// other needs a conversion.
            /// </summary>
            public string noticeSeq { get; set; }              // noti sequence number
        }
        #endregion

        #region ReqAppInfo_Res
        /// <summary>
        /// Derives from RESSA, so this appKeyID is a property of the response itself and not the
        /// one in REQSA.
        /// </summary>
        public class ReqAppInfo_Res : RESSA
        {
            public string appKeyID { get; set; } /*앱키(사업자당 1개)*/
            /// <summary>
            /// The is* flags are Y/N strings and must be read as text. needReopen is a real bool.
            /// </summary>
            public string isUpdate { get; set; }/*업데이트 여부(Y/N)*/
            public string isMandatory { get; set; }/*필수업데이트 여부(Y/N)*/
            public string isNotice { get; set; }/*공지사항 여부(Y/N)*/
            public string isSystem { get; set; }/*시스템공지 여부(Y/N)*/
            public bool needReopen { get; set; }

            public string sessionID { get; set; }
            /// <summary>
            /// Both sequences are longs; a value the response leaves out reads as 0.
            /// </summary>
            public long noticeSeq { get; set; } /*공지사항 시퀀스*/
            public long systemSeq { get; set; } /*시스템 시퀀스*/
            public string popContent { get; set; }          // 공지팝업
            /// <summary>
            /// The work window bounds are strings; no format is enforced here.
            /// </summary>
            public string workStDate { get; set; }          // 작업시작일시
            public string workEdDate { get; set; }          // 작업종료일시

        }
        #endregion

        #region OrderInfo_Req
        /// <summary>
        /// 주문 정보 요청
        /// </summary>
        public class OrderInfo_Req : REQSA
        {
            public string fixedCode { get; set; }            // 고정코드
            /// <summary>
            /// orderSeq is a single string, not a list.
            /// </summary>
            public string orderSeq { get; set; }            // 주문시퀀스 배열
        }
        #endregion

        #region ChangeSaleStatus_Req
        /// <summary>
        /// 판매상태변경 요청
        /// </summary>
        public class ChangeSaleStatus_Req : REQSA
        {
            public string fixedCode { get; set; }            // 고정코드
            /// <summary>
            /// salesFlag is an int here and comes back as an int in ChangeSaleStatus_Res.
            /// </summary>
            public int salesFlag { get; set; }            // 판매상태
        }
        #endregion
        #region ChangeSaleStatus_Res
        /// <summary>
        /// 판매상태변경 응답
        /// </summary>
        public class ChangeSaleStatus_Res : RESSA
        {
            /// <summary>
            /// The counts are separate from the seq lists; nothing here keeps waitingOrderCount
            /// equal to waitingOrderSeq.Count or deliveryCancelCount equal to
            /// deliveryCancelSeq.Count.
            /// </summary>
            public int waitingOrderCount { get; set; }
            public int deliveryCancelCount { get; set; }
            public List<string> waitingOrderSeq { get; set; }
            public List<string> deliveryCancelSeq { get; set; }
            public int salesFlag { get; set; }
        }
        #endregion
        #region resetPassword_Req
        /// <summary>
        /// 비밀번호 재설정 여부 요청
        /// </summary>
        public class resetPassword_Req : REQSA
        {
            public string fixedCode { get; set; }            // 고정코드
            /// <summary>
            /// resetType and the resetFlag in the response are both strings.
            /// </summary>
            public string resetType { get; set; }            // 재설정 유형
        }
        #endregion

        #region resetPassword_Res
        /// <summary>
        /// 비밀번호 재설정 여부 요청
        /// </summary>
        public class resetPassword_Res : RESSA
        {
            public string resetFlag { get; set; }
        }
        #endregion

        #region requestOrderDelivery_Req
        /// <summary>
        /// 주문 배달 요청
        /// </summary>
        public class requestOrderDelivery_Req : REQSA
        {
            public string orderNo { get; set; }
            public string storeCode { get; set; }
            public int companyType { get; set; }
            public string fixedCode { get; set; }
            /// <summary>
            /// Amounts are ints, so fractional values cannot be held. totalPayAmt, deliveryFee and
            /// actualPayAmt are independent fields, and no sum between them is enforced here.
            /// </summary>
            public int totalPayAmt { get; set; }
            public int deliveryFee { get; set; }
            public string orderPhoneNo { get; set; }
            public string destPhoneNo { get; set; }
            /// <summary>
            /// Both jibun and road address forms are carried, each with its own detail line.
            /// </summary>
            public string destJibunAddr { get; set; }
            public string destJibunDetailAddr { get; set; }
            public string destRoadAddr { get; set; }
            public string destRoadDetailAddr { get; set; }
            public int actualPayAmt { get; set; }
            public int pickup_in { get; set; }
            public List<string> menuList { get; set; }
            /// <summary>
            /// orderTime is a DateTime, unlike the string dates used elsewhere in this file.
            /// </summary>
            public DateTime orderTime { get; set; }
            public string toOwner { get; set; }
            public string toRider { get; set; }
            public int deliveryTime { get; set; }
            public int isEvdanorOrder { get; set; }
        }
        #endregion

        #region requestOrderDelivery_Res
        /// <summary>
        /// 주문 배달 요청
        /// </summary>
        public class requestOrderDelivery_Res : RESSA
        {
            public String userpassword { get; set; }         // 비밀번호
        }
        #endregion

    }
}
