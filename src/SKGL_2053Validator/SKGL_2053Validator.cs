/*
 * Reads a license serial key. Validate strips dashes from Key and passes it, with the hashed
 * secretPhase, through SerialKeyCodec.BuildKeyWithChecksum, caching the result in _decryptKey. The
 * key counts as valid when that result's first nine characters match the JenkinsHash of the next
 * nineteen. The other properties slice fixed positions of the cached string into a creation date,
 * a day count, feature bits and limits. The cache is cleared only by assigning Key, so secretPhase
 * should be set before any property is read.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace SKGL_2053Validator
{
    public abstract class BaseConfiguration
    {
        /// <summary>
        /// Protected internal so Validate can override Key to clear its cache while still storing
        /// the value here.
        /// </summary>
        protected internal string _key = "";
        public virtual string Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
    public class SerialKeyConfiguration : BaseConfiguration
    {
        #region Fields
        /// <summary>
        /// Eight flags, all false until set.
        /// </summary>
        private bool[] _features = new bool[8];//默认全部N        
        private bool _addSplitChar = true;
        #endregion
        #region Other Properties
        public virtual bool[] Features
        {
            get { return _features; }
            set { _features = value; }
        }
        public bool addSplitChar
        {
            get { return _addSplitChar; }
            set { _addSplitChar = value; }
        }
        #endregion
    }

    public class Validate : BaseConfiguration
    {
        #region Fields
        SerialKeyConfiguration _cfg = new SerialKeyConfiguration();
        SerialKeyCodec _encryptInstance = new SerialKeyCodec();
        string _secretPhase = "";
        /// <summary>
        /// Empty means deSerialKey must decode again. Every read property depends on this layout:
        /// 0-8 checksum, 9-12 year, 13-14 month, 15-16 day, 17-19 licensed days, 20-22 feature
        /// bits, 23-25 conductors, 26 sites, 27 user tier.
        /// </summary>
        string _decryptKey = "";//注册码经过密钥解密后的解密码
        #endregion
        #region 构造方法
        /// <summary>
        /// 此方法执行，表示使用默认的密钥生成方式进行验证
        /// </summary>
        public Validate()
        {
        }
        /// <summary>
        /// 此方法执行，表示使用特定的密钥生成方式进行验证
        /// </summary>
        /// <param name="_serialKeyConfiguration">密钥生成配置（须与密钥生成时的配置一样）</param>
        public Validate(SerialKeyConfiguration _serialKeyConfiguration)
        {
            _cfg = _serialKeyConfiguration;
        }
        #endregion

        #region Public Properties
        public override string Key
        {
            get { return _key; }
            set
            {
                // Clearing first makes the next read decode the new key. deSerialKey itself
                // reassigns Key without dashes, which clears the cache just before it is filled
                // again, so that order must stay.
                _decryptKey = "";//每当重新输入Key值时，清空_decryptKey,确保再次执行解密任务
                _key = value;
            }
        }
        /// <summary>
        /// 加密盐，发布Lib版本须进行处理，取得与授权服务器相同的加密盐
        /// </summary>
        public string secretPhase
        {
            get { return _secretPhase; }
            set
            {
                // What is stored is the HashSegments result, not the text passed in. Changing it
                // does not clear _decryptKey, so an already decoded key keeps its old result until
                // Key is set again.
                if (value != _secretPhase)
                    _secretPhase = _encryptInstance.HashSegments(value);
            }
        }
        #endregion

        #region 该部分使用的务部方法
        private void deSerialKey()
        {
            if (string.IsNullOrEmpty(_decryptKey) || _decryptKey == null)
            {
                //去除分隔符 
                string formatKey = "";
                // Writing the stripped key back means later validKey calls see the 20-character
                // form and take the no-dash length check.
                if (Key.Contains("-"))
                {
                    formatKey = Key.Replace("-", "");
                    Key = formatKey;
                }
                else
                    formatKey = Key;
                if (secretPhase != null)
                {
                    //生成正则表达式的实例
                    Regex validKey = new Regex(@"[^a-zA-Z0-9]");
                    // The check runs on the hashed phrase, not the raw input. The exception
                    // escapes from every property except IsValid, which catches it.
                    if (validKey.IsMatch(secretPhase))
                        throw new System.ArgumentException("secretPhase只能包含数字和字母不能包含特殊字符");
                }
                //运行运算
                _decryptKey = _encryptInstance.BuildKeyWithChecksum(formatKey, secretPhase);
            }
        }

        private bool validKey()
        {
            try
            {
                //判断长度
                if (this.Key.Contains("-"))//包含分割符时
                {
                    // 20 characters plus three separators. Only the length is checked here, not
                    // where the dashes sit.
                    if (this.Key.Length != 23)
                        return false;
                }
                else
                {
                    if (this.Key.Length != 20)
                        return false;
                }
                //执行解析
                deSerialKey();
                //验证校验数据
                string f1 = _decryptKey.Substring(0, 9);
                // Characters 9 to 27 are hashed with 1000000000 as the second argument, and only
                // the first nine characters of the hash's decimal text are kept. If the hash has
                // fewer than nine digits, Substring throws and the catch below returns false.
                string f2 = _encryptInstance.JenkinsHash(_decryptKey.Substring(9, 19), 1000000000).ToString().Substring(0, 9);
                if (f1 == f2)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                // Any failure is reported as an invalid key, including a decoded string shorter
                // than 28 characters and the secretPhase exception.
                return false;
            }
        }
        #endregion

        #region 解密后的数据访问属性

        /// <summary>
        /// 是否有效的注册码
        /// </summary>
        public bool IsValid { get { return validKey(); } }

        private bool isExpire()
        {
            // Zero days left counts as expired, so a key stops working at the start of its expiry
            // day.
            if (DaysLeft > 0)//当有效天数大于0时 表示未过期
                return false;
            else return true;
        }

        /// <summary>
        /// 是否已过期
        /// </summary>
        public bool IsExpired { get { return isExpire(); } }

        private DateTime CreationDateFn()
        {
            // There is no IsValid check here, so on a bad key Convert.ToInt32 or the DateTime
            // constructor can throw. Callers should test IsValid first.
            deSerialKey();
            return new DateTime(Convert.ToInt32(_decryptKey.Substring(9, 4)), Convert.ToInt32(_decryptKey.Substring(13, 2)), Convert.ToInt32(_decryptKey.Substring(15, 2)));
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreationDate { get { return CreationDateFn(); } }

        private int DaysLeftFn()
        {
            deSerialKey();
            DateTime expireDate = this.ExpireDate;//取得授权终止日期
            // Both dates fall at midnight, so TotalDays is whole. For example, a key created ten
            // days ago with SetTime 30 gives 20, and the value goes negative after expiry.
            TimeSpan a = expireDate - System.DateTime.Today;//按2010-3-29的格式计数
            return Convert.ToInt32(a.TotalDays);//返回授权剩余天数
        }
        /// <summary>
        /// 剩余几天自动过期
        /// </summary>
        public int DaysLeft { get { return DaysLeftFn(); } }

        private int SetTimeFn()
        {
            deSerialKey();
            // Three characters, so 0 to 999 days.
            return Convert.ToInt32(_decryptKey.Substring(17, 3));
        }
        /// <summary>
        /// 授权天数
        /// </summary>
        public int SetTime { get { return SetTimeFn(); } }

        private DateTime ExpireDateFn()
        {
            deSerialKey();
            DateTime creationDate = this.CreationDate;
            // For example, SetTime 365 puts the expiry date 365 days after the creation date.
            return creationDate.AddDays(this.SetTime);
        }
        /// <summary>
        /// 过期日期
        /// </summary>
        public DateTime ExpireDate { get { return ExpireDateFn(); } }
        private bool[] FeaturesFn()
        {
            deSerialKey();
            // Three characters are read as an integer and split into flags by IntToBits. The
            // feature properties below read indexes 0 to 6.
            return _encryptInstance.IntToBits(Convert.ToInt32(_decryptKey.Substring(20, 3)));
        }
        /// <summary>
        /// 授权实体的授权功能是否启用
        /// </summary>
        public bool[] Features { get { return FeaturesFn(); } }

        #region 授权功能属性部分
        /// <summary>
        /// 限制最大配电导体数量
        /// </summary>
        public bool LimitMaxKeyConductors { get { return this.IsValid && this.Features[0] == true; } }

        /// <summary>
        /// 限制最大站点数量
        /// </summary>
        public bool LimitMaxSites { get { return this.IsValid && this.Features[1] == true; } }

        /// <summary>
        /// 限制最大用户数量
        /// </summary>
        public bool LimitMaxUsers { get { return this.IsValid && this.Features[2] == true; } }

        /// <summary>
        /// 允许启用登记模块
        /// </summary>
        public bool AllowRegManagerModule { get { return this.IsValid && this.Features[3] == true; } }

        /// <summary>
        /// 允许启用固资模块
        /// </summary>
        public bool AllowInventoryModule { get { return this.IsValid && this.Features[4] == true; } }

        /// <summary>
        /// 允许启用预约模块
        /// </summary>
        public bool AllowReservationModule { get { return this.IsValid && this.Features[5] == true; } }

        /// <summary>
        /// 允许启用导入导出模块
        /// </summary>
        public bool AllowImportModule { get { return this.IsValid && this.Features[6] == true; } }
        #endregion

        #region 限制功能部分
        /// <summary>
        /// 最大配电导体数量
        /// </summary>
        public int GetMaxKeyConductors
        {
            get 
            {
                // An invalid key reports 0, and the IsValid check runs before any slicing.
                // Otherwise characters 23 to 25 give a count from 0 to 999.
                if (this.IsValid == false)
                    return 0;
                deSerialKey();
                return Convert.ToInt32(_decryptKey.Substring(23, 3)); 
            }
        }
        /// <summary>
        /// 最大站点数量
        /// </summary>
        public int GetMaxSites
        {
            get
            {
                if (this.IsValid == false)
                    return 0;
                deSerialKey();
                // A single digit, so 0 to 9 sites.
                return Convert.ToInt32(_decryptKey.Substring(26, 1));
            }
        }
        /// <summary>
        /// 最大用户数量
        /// </summary>
        public int GetMaxUsers
        {
            get
            {
                if (this.IsValid == true)
                {
                    deSerialKey();
                    // Tier digits 1 to 9 map to 5 through 1000 users. Digit 0 falls to the default
                    // and means unlimited (int.MaxValue), so adding to the result can overflow.
                    switch (Convert.ToInt32(_decryptKey.Substring(27, 1)))
                    {
                        case 1:
                            return 5;
                        case 2:
                            return 10;
                        case 3:
                            return 50;
                        case 4:
                            return 100;
                        case 5:
                            return 200;
                        case 6:
                            return 300;
                        case 7:
                            return 400;
                        case 8:
                            return 500;
                        case 9:
                            return 1000;
                        default:
                            return int.MaxValue;
                    }
                }
                    // Reached only for an invalid key.
                    return 0;
            }
        }
        #endregion

        #endregion
    }
}
