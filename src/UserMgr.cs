/*
 * Restores the saved token at startup and turns a login reply into stored account state.
 * LoginCallback falls back to a guest login when the reply is null. On success it saves the token,
 * default community and member data into UserDataMgr.PlayerMemory; otherwise it shows the server
 * message while no login has yet succeeded. A change of company resets lastUpdateVersionTime,
 * which makes ResourceManager rebuild its tables on the next update.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

public class UserMgr : X_SingletonMonoBehaviour<UserMgr>
{

    // Start is called before the first frame update
    void Start()
    {
        LoginCheck();
    }

    // Set by a successful login and cleared by a log-out (UI_PersonalCenter); a failed login shows its message only while it is clear.
    public bool isLogined;
    void LoginCheck()
    {
       
        UserDataMgr.Token = UserDataMgr.PlayerMemory.Token;
    }

    /// <summary>
    /// action gets true for accounts whose user_type is not 200 and false for type 200. It is
    /// called before PlayerMemory is saved, so code it runs still reads the old stored values, and
    /// on a non-200 code it is never called.
    /// </summary>
    public void LoginCallback(object obj,System.Action<bool> action=null)
    {
        var playerinfo = UserDataMgr.PlayerMemory;
        if (obj==null)
        {
            
            playerinfo.password = "";
            UserDataMgr.PlayerMemory = playerinfo;
            // The current timestamp is passed to the guest login, and its reply comes back here
            // with the same action, so a null reply to it repeats this branch.
            new JH_HttpIf.GuestLogin(RectTool.GetTimeStamp(false).ToString()).Do((_obj) =>
            {
                LoginCallback(_obj,action);
                
            });
            return;
        }
        
        
        
        
        var ack = JsonConvert.DeserializeObject<HTTPPacketAck<object>>(obj.ToString());
        if (ack.code == 200)
        {
            isLogined = true;
            
            var data = JsonConvert.DeserializeObject<JH_HttpIf.UserAckData>(ack.data.ToString());
            if (data.token.IsValid())
            {
                UserDataMgr.Token = data.token;
                Debug.Log("get token .,l.");
                
                // If several communities are marked default, the last one in the list wins.
                foreach (var community in data.community)
                {
                    if (community.isdefault)
                    {
                         UserDataMgr.Community = community.community_id;
                       
                    }
                }

               

                playerinfo.Token = data.token;
            }


            playerinfo.accountType = data.member.user_type;
            if (playerinfo.accountType != 200)
            {
                playerinfo.account = data.member.member_list_username;
                playerinfo.headpic = data.member.member_list_headpic;
                playerinfo.accountId = data.member.member_list_id;
                action?.Invoke(true);
            }
            else{

                action?.Invoke(false);
            }
            
            // A different company makes the next ResourceManager.UpdateData treat the update as a
            // first run, creating the tables and sending 0 for every table.
            if (playerinfo.companyId!=data.member.company_id)
            {
                playerinfo.lastUpdateVersionTime=0;
            }
            playerinfo.companyId = data.member.company_id;
            
            UserDataMgr.PlayerMemory = playerinfo;
           
        }
        else if(!isLogined)
        {
            
            
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(
                new MesSet("提示", ack.msg),
                null,null
            );

        }
    }
}
