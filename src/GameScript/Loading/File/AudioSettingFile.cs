/*
 * Persists two audio statuses as a two-entry string array in AudioSetting.json through GameFile's
 * LoadFile and SaveFile. Every load, default and save also pushes both values into GameData. When
 * LoadFile reports failure through its callback, Default writes "0" for both, saves the file and
 * supplies the result.
 */
using System;
using GameCode.Flie;
using GameScript.Main.Data;
using UnityEngine;
namespace GameScript.Loading.File{

    public class AudioSettingFile : GameFile<AudioSettingFile>{

        private const int BGM_STATUS=0;

        private const int OTHER_AUDIO_STATUS=1;

        /// <summary>
        /// LENGTH is the entry count LoadFile is asked for; BGM_STATUS and OTHER_AUDIO_STATUS are
        /// the positions inside it.
        /// </summary>
        private const int LENGTH=2;
        /// <summary>
        /// Saves and sets GameData as well, so after a failed load the file and memory agree. Each
        /// literal "0" parses to 0.
        /// </summary>
        public override GlobalJson Default()
        {
            GlobalJson json;
            json.Values=new string[LENGTH];

            json.Values[BGM_STATUS]="0";

            int bgmStatus=int.Parse(json.Values[BGM_STATUS]);

            json.Values[OTHER_AUDIO_STATUS]="0";

            int otherAudioStatus=int.Parse(json.Values[OTHER_AUDIO_STATUS]);
            
            Save(json);

            GameData.SetBGMStatus(bgmStatus);

            GameData.SetOtherAudioStatus(otherAudioStatus);

            return json;
        }

        private string fileName="AudioSetting.json";

        public override GlobalJson Load()
        {
            GlobalJson res;
            // The lambda captures res, so assigning Default's result inside it replaces this
            // one-entry array.
            res.Values=new string[1];

            bool error=false;

            Action loadFailCallFunc=()=>{
                Debug.Log("AudioSetting文件加载失败!!");
                res=Default();
                error=true;
                return;
            };
            
            // error is read as soon as LoadFile returns, so the fallback counts only if the
            // callback has run by then.
            GlobalJson json=LoadFile(fileName,LENGTH,loadFailCallFunc);
            
            if (!error)
            {
                res=json;
                
            }
            
            // int.Parse throws if a loaded entry is not a number.
            GameData.SetBGMStatus(int.Parse(res.Values[BGM_STATUS]));

            GameData.SetOtherAudioStatus(int.Parse(res.Values[OTHER_AUDIO_STATUS]));

            return res;
        }

        /// <summary>
        /// Entries are copied into a new array before SaveFile is called.
        /// </summary>
        public override void Save(GlobalJson json)
        {
            GlobalJson saveJson;
            saveJson.Values=new string[json.Values.Length];

            for (int i = 0; i < json.Values.Length; i++)
            {
                saveJson.Values[i]=json.Values[i];
            }

            SaveFile(fileName,saveJson);

        }

        /// <summary>
        /// GameData is updated before the write. For example, Save(1, 0) stores ["1", "0"].
        /// </summary>
        public void Save(int bgmStatus,int otherAudioStatus)
        {
            GlobalJson json;
            json.Values=new string[LENGTH];

            json.Values[BGM_STATUS]=bgmStatus.ToString();

            GameData.SetBGMStatus(bgmStatus);

            json.Values[OTHER_AUDIO_STATUS]=otherAudioStatus.ToString();

            GameData.SetOtherAudioStatus(otherAudioStatus);

            Save(json);
        }

    }
}
