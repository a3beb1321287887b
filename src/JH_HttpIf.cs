/*
 * Builds and sends requests to a remote user and sample service. Each nested request class stores
 * its parameters in its constructor, and its Do method hands a URL to the NetMgr singleton along
 * with the caller's callback, so results arrive only through that callback. Most requests are GETs
 * that carry their values in the query string. DiySampleAdd is the exception: it posts a JSON body
 * serialized with Json.NET. The share and delete requests also pass a dictionary mapping jh_token
 * to the current UserDataMgr.Token.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class JH_HttpIf : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Holds a login-style reply: a token string, one member record and a list of community models.
	/// No code in this file fills or reads it.
	/// </summary>
	public class UserAckData
	{
		public class UserDataS
		{
			public int member_list_id
			{
				get;
				set;
			}

			public string member_list_username
			{
				get;
				set;
			}

			public string member_list_pwd
			{
				get;
				set;
			}

			public string member_list_nickName
			{
				get;
				set;
			}

			public string member_list_salt
			{
				get;
				set;
			}

			public int member_list_groupid
			{
				get;
				set;
			}

			public string member_list_realname
			{
				get;
				set;
			}

			public int member_list_province
			{
				get;
				set;
			}

			public int member_list_city
			{
				get;
				set;
			}

			public int member_list_town
			{
				get;
				set;
			}

			public string member_list_email
			{
				get;
				set;
			}

			public int member_list_open
			{
				get;
				set;
			}

			public int member_list_addtime
			{
				get;
				set;
			}

			public string member_list_from
			{
				get;
				set;
			}

			public int user_status
			{
				get;
				set;
			}

			public int member_list_sex
			{
				get;
				set;
			}

			public string member_list_headpic
			{
				get;
				set;
			}

			public string last_login_ip
			{
				get;
				set;
			}

			public string member_list_tel
			{
				get;
				set;
			}

			public string last_login_time
			{
				get;
				set;
			}

			public int user_type
			{
				get;
				set;
			}

			public int company_id
			{
				get;
				set;
			}
		}

		public string token
		{
			get;
			set;
		}

		public UserDataS member
		{
			get;
			set;
		}

		public List<model_community> community
		{
			get;
			set;
		}
	}

	public class Register
	{
		public class AckData
		{
			public string token
			{
				get;
				set;
			}
		}

		private string user_name;

		private string password;

		/// <summary>
		/// Sent to the service under the query key user_type, not type.
		/// </summary>
		private int type;

		private string verify;

		public Register(string _user_name, string _password, int _type, string _verify)
		{
			user_name = _user_name;
			password = _password;
			type = _type;
			verify = _verify;
		}

		/// <summary>
		/// Each string value goes through Uri.EscapeDataString, so reserved characters cannot split
		/// the query. For example, a password "a&amp;b" is sent as "a%26b". The int type is
		/// appended directly because its text form needs no escaping.
		/// </summary>
		public void Do(Action<object> action)
		{
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/user/register?user_name=" + Uri.EscapeDataString(user_name) + "&password=" + Uri.EscapeDataString(password) + "&user_type=" + type + "&verify=" + Uri.EscapeDataString(verify), null, action);
		}
	}

	public class QuickLogin
	{
		private string name = "";

		private string verify = "";

		public QuickLogin(string _name, string _verify)
		{
			name = _name;
			verify = _verify;
		}

		public void Do(Action<object> action)
		{
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/user/LoginFast?user_name=" + Uri.EscapeDataString(name) + "&verify=" + Uri.EscapeDataString(verify), null, action);
		}
	}

	public class Login
	{
		private string name = "";

		private string pwd = "";

		public Login(string _name, string _pwd)
		{
			name = _name;
			pwd = _pwd;
		}

		public void Do(Action<object> action)
		{
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/user/login?user_name=" + Uri.EscapeDataString(name) + "&password=" + Uri.EscapeDataString(pwd), null, action);
		}
	}

	public class GuestLogin
	{
		private string name = "";

		public GuestLogin(string _name)
		{
			name = _name;
		}

		public void Do(Action<object> action)
		{
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/user/GuestLogin?user_name=" + name, null, action);
		}
	}

	public class SmsSendCode
	{
		private string mobile = "";

		public SmsSendCode(string _mobile)
		{
			mobile = _mobile;
		}

		public void Do(Action<object> action)
		{
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/sms/sendcode?mobile=" + mobile, null, action);
		}
	}

	public class UserModifiyPwd
	{
		private string user_name;

		private string new_password;

		private string confirm_password;

		private string verify;

		public UserModifiyPwd(string _user_name, string _new_password, string _confirm_password, string _verify)
		{
			user_name = _user_name;
			new_password = _new_password;
			confirm_password = _confirm_password;
			verify = _verify;
		}

		public void Do(Action<object> action)
		{
			// Both password values are sent as given. No comparison between new_password and
			// confirm_password happens on this side.
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/user/ChangePassword?user_name=" + Uri.EscapeDataString(user_name) + "&new_password=" + Uri.EscapeDataString(new_password) + "&confirm_password=" + Uri.EscapeDataString(confirm_password) + "&verify=" + Uri.EscapeDataString(verify), null, action);
		}
	}

	public class DiySampleShare
	{
		/// <summary>
		/// The initial -2 is always replaced by the constructor's argument. Type is fixed at 3 for
		/// every share request and has no constructor parameter.
		/// </summary>
		private int sampleId = -2;

		private int type = 3;

		private string mobile = "";

		public DiySampleShare(int _sampleId, string _mobile)
		{
			sampleId = _sampleId;
			mobile = _mobile;
		}

		public void Do(Action<object> action)
		{
			// UserDataMgr.Token is read when Do runs, not when the object is built, so a token
			// changed in between is the one sent.
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/share/Add?object_id=" + sampleId + "&type=" + type + "&mobile=" + mobile, new Dictionary<string, string>
			{
				{
					"jh_token",
					UserDataMgr.Token
				}
			}, action);
		}
	}

	public class DiySampleAdd
	{
		public class PostData
		{
			public int id;

			public string managerPwd;

			public string goods_config;

			public string scene_config;

			public string token;

			public int sample_id;

			public string name;

			public string images;

			public int orgSampleRoomId;

			public int orgSampleId;
		}

		public class AckData
		{
			public model_sample sample
			{
				get;
				set;
			}

			public List<model_sample_room> sample_room
			{
				get;
				set;
			}
		}

		private PostData postData;

		/// <summary>
		/// The optional image and config strings default to empty strings, so the serialized body
		/// carries "" rather than null when they are omitted.
		/// </summary>
		public DiySampleAdd(bool isOtherSave, int sampleId, string id, string name, string images = "", string good_config = "", string scene_config = "")
		{
			postData = new PostData();
			// The id arrives as a string and is converted with the ToInt extension before being
			// stored in the int field.
			postData.id = id.ToInt();
			postData.sample_id = sampleId;
			postData.managerPwd = "MANAGER_PASSWORD_PLACEHOLDER";
			postData.goods_config = good_config;
			postData.scene_config = scene_config;
			postData.name = name;
			// Unlike the share and delete requests, the token here is captured at construction
			// time. A later token change does not reach a DiySampleAdd object that already exists.
			postData.token = UserDataMgr.Token;
			postData.images = images;
			// A save under another owner copies sample_id into orgSampleId; otherwise orgSampleId
			// stays at its default of 0. For example, sampleId 42 with isOtherSave true gives
			// sample_id 42 and orgSampleId 42.
			if (isOtherSave)
			{
				postData.orgSampleId = postData.sample_id;
			}
		}

		public void Do(Action<object> action)
		{
			// Json.NET writes public fields by default, so all ten PostData fields go into the
			// body, including orgSampleRoomId, which nothing here sets and so is sent as 0.
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadPost("http://www.velvefen.example/api/sample/add", JsonConvert.SerializeObject(postData), null, null, action);
		}
	}

	public class DiySampleDel
	{
		private int sampleId = -2;

		public DiySampleDel(int _sampleId)
		{
			sampleId = _sampleId;
		}

		public void Do(Action<object> action)
		{
			// The service parameter is named ids, but this request always sends the single stored
			// sampleId. The token dictionary is built when Do runs, as in DiySampleShare.
			X_SingletonMonoBehaviour<NetMgr>.Instance.LoadGet("http://www.velvefen.example/api/sample/delete?ids=" + sampleId, new Dictionary<string, string>
			{
				{
					"jh_token",
					UserDataMgr.Token
				}
			}, action);
		}
	}
}
