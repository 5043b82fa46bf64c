/*
 * Maps a game-data spreadsheet's file name to the parser that turns its rows into objects, and
 * works out the address to fetch it from. The constructors store the name and pick the parser once
 * through BuildResolver. Assigning CsvActionType builds Url from the chosen source, and it falls
 * back from the local cache to the download server when no cached copy exists. IsComplete and
 * IsMD5check are plain flags that callers set and read while loading.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ES2Load;

namespace CsvHelper
{
	public class Csv {
		/// <summary>
		/// Bundled copies sit under "CSV/" in this folder and are used when the source is
		/// ACTION_FIRST_BUT_NONET.
		/// </summary>
		public static readonly string stream_path = Application.streamingAssetsPath + "/" ;
		public const string download_base_url = "http://203.0.113.10/download/" ;
		/// <summary>
		/// The online and offline locations of the version list, the file that the Version class
		/// parses row by row.
		/// </summary>
		public static string VERSION_CSV_URL = "http://203.0.113.10/download/Version.csv";
		public static string VERSION_CSV_URL_NONET = stream_path+"CSV/Version.csv";
		public const string VersionName = "Version.csv";
		public const string SIGN_CSV = "Sign.csv";
		public const string ARMOR_CSV = "ArmorAttribute.csv";
		public const string PET_CSV = "PetAttribute.csv";
		public const string SUPERMAN_CSV = "SupermanAttribute.csv";
		public const string MISSION_CSV = "MissionSystem.csv";
		public const string REWARD_CSV = "Reward.csv";
		public const string ENEMY_ATK = "EnemyAtk.csv";
		public const string ENEMY_DEF = "EnemyDef.csv";
		public const string ENEMY_HP = "EnemyHP.csv";
        public const string STAGE_INFO_EASY = "StageInfoEasy.csv";
        public const string STAGE_INFO_NORMAL = "StageInfoNormal.csv";
        public const string STAGE_INFO_HARD = "StageInfoHard.csv";
        public const string WAVE_INFO_EASY = "WaveInfoEasy.csv";
        public const string WAVE_INFO_NORMA = "WaveInfoNormal.csv";
        public const string WAVE_INFO_HARD = "WaveInfoHard.csv";
		public const string ENEMY_SETTING_EASY = "EnemySettingEasy.csv";
		public const string ENEMY_SETTING_NORMA = "EnemySettingNormal.csv";
		public const string ENEMY_SETTING_HARD = "EnemySettingHard.csv";
        public const string BOSS_ITEM = "BossItem.csv";
        public const string ENDLESS_MODE = "EndlessMode.csv";
        public const string ENDLESS_CF = "EndlessCF.csv";
        public const string GANGSTER_CSV = "Gangster.csv";
        public const string ARMOR_UPG_REQUIREMENT_CSV = "ArmorUpgRequirement.csv";
        public const string LUCK_DRAW_CSV = "LuckyDraw.csv";
        /// <summary>
        /// This is a prefix, not a whole name: the default branch of BuildResolver gives every file
        /// whose name starts with it a PopupConfig.
        /// </summary>
        public const string KXZJ_CSV = "KXZJ_";
        public const string BOSS_CONFIG_CSV = "BossMode.csv";
        public const string GIFT_EXCHANGE_CSV = "GiftCardList.csv";
        
		/// <summary>
		/// Cached downloads live here, and the CsvActionType setter checks this folder before it
		/// chooses the server.
		/// </summary>
		public static readonly string LOCAL_BASE_PATH = Application.persistentDataPath + "/";
		
		/// <summary>
		/// These are the source codes that the CsvActionType setter understands; any other value
		/// leaves Url empty.
		/// </summary>
		public static readonly int ACTION_LOCAL = 0;
		public static readonly int ACTION_SERVER = 1;
		public static readonly int ACTION_FIRST_BUT_NONET = 2;
		
		private int csvActionType;
		private bool isComplete;
		private bool isMD5check = false;
		private string url;
		private IResolver csvIResolver;
		private string csvName;
        
        
		/// <summary>
		/// csvActionType keeps its default 0 (ACTION_LOCAL), but the setter is not run, so Url
		/// stays null until CsvActionType or Url is assigned.
		/// </summary>
		public Csv(string csvName) {
			this.csvName = csvName;
			BuildResolver();
		}
		
		public Csv(string csvName, int csvActionType) {
			this.csvActionType = csvActionType;
			this.csvName = csvName;
			BuildResolver();
        }
        

		public int CsvActionType {
			get {
				return csvActionType;
			}
			// For example, "Reward.csv" with ACTION_LOCAL and no cached file gives
			// download_base_url + "Reward.csv", and the stored type becomes ACTION_SERVER, so a
			// later read of CsvActionType shows the real source.
			set {
				csvActionType = value;
				string path = String.Empty;
				if (csvActionType == ACTION_LOCAL) {
					if (FileUtils.exists(LOCAL_BASE_PATH + csvName)){
						path = "file:///" + LOCAL_BASE_PATH + csvName;
					}else{
						path = download_base_url + csvName;
						csvActionType = ACTION_SERVER;
					}
				} else if (csvActionType == ACTION_SERVER) {
					path = download_base_url + csvName;
				} else if (csvActionType == ACTION_FIRST_BUT_NONET)  {
					path = stream_path + "CSV/" + csvName;
				}
				url = path;
			}
		}
	

		public bool IsComplete {
			get {
				return isComplete;
			}
			set {
				isComplete = value;
			}
		}
	

		public bool IsMD5check {
			get {
				return isMD5check;
			}
			set {
				isMD5check = value;
			}
		}
	

		public string Url {
			get {
				return url;
			}
			set {
				url = value;
			}
        }
        
		/// <summary>
		/// Returns the parser built at construction, or null when the name matched no case and
		/// lacked the prefix.
		/// </summary>
		public IResolver getResolver (){
			return csvIResolver;
        }
        
        /// <summary>
        /// Changing the name does not rebuild the parser or the Url, so both still reflect the old
        /// name until CsvActionType is assigned again.
        /// </summary>
        public string CsvName
        {
            get { return csvName; }
            set { csvName = value; }
        }

        private static Dictionary<string,int> gd;

		/// <summary>
		/// Matches the exact file name, so case and extension must agree. Several names share one
		/// parser type: Reward and LuckyDraw use one, and each difficulty's stage, wave and
		/// enemy-setting files use one per kind.
		/// </summary>
		private void BuildResolver() {
			switch (csvName) {
			    case SIGN_CSV:
				    csvIResolver = new SignModel ();
				    break;

				case ARMOR_CSV:
					csvIResolver = new ArmorModel ();
					break;

				case PET_CSV:
					csvIResolver = new PetModel ();
					break;

				case SUPERMAN_CSV:
					csvIResolver = new SuperManModel ();
					break;

				case MISSION_CSV:
					csvIResolver = new MissionModel ();
					break;

				case REWARD_CSV:
				case LUCK_DRAW_CSV:
					csvIResolver = new RewardModel ();
					break;

				// The three enemy files share one model type, which also receives the file name.
				case ENEMY_ATK:
				case ENEMY_DEF:
				case ENEMY_HP:
					csvIResolver = new EnemyModel (csvName);
					break;

                case BOSS_ITEM:
                    csvIResolver = new BossItemDropModel();
                    break;
                    
				case ENDLESS_MODE:
					csvIResolver = new PathLibraryModel ();
					break;
					
				case ENDLESS_CF:
					csvIResolver = new EndlessCFModel ();
					break;
					
                case STAGE_INFO_EASY:
                case STAGE_INFO_NORMAL:
                case STAGE_INFO_HARD:
                    csvIResolver = new StageInfo();
                    break;

                case WAVE_INFO_EASY:
                case WAVE_INFO_NORMA:
                case WAVE_INFO_HARD:
                    csvIResolver = new WaveItemInfo();
                    break;
                    
				case ENEMY_SETTING_EASY:
				case ENEMY_SETTING_NORMA:
				case ENEMY_SETTING_HARD:
				 	csvIResolver = new EnemySetting();
				 	break;
				 	
				case GANGSTER_CSV:
					csvIResolver = new Gang();
					break;
					
				case ARMOR_UPG_REQUIREMENT_CSV:
					csvIResolver = new ArmorUpgRequirement();
					break;
					
				case BOSS_CONFIG_CSV:
					csvIResolver = new BossConfig();
					break;
                
                case GIFT_EXCHANGE_CSV:
					csvIResolver = new GiftCard();
					break;
					
				// A name that matches no case and lacks the prefix leaves csvIResolver null.
				default:
					if (csvName.StartsWith(KXZJ_CSV))
					{
						csvIResolver = new PopupConfig();
					}
					break;
			}
		}
	}
}
