namespace AlneTro.Model.Curriculum {
    /// <summary>
    /// 上课实体
    /// </summary>
    public class Classroom {
        /// <summary>
        /// 上课记录ID
        /// </summary>
        public string Id {
            get; 

            set;
        }
        /// <summary>
        /// 老师ID
        /// </summary>
        public string TeacherId {
            get; 

            set;
        }
        /// <summary>
        /// 班级Id
        /// </summary>
        public int ClassId {
            get; 
            
            set;
        }
        /// <summary>
        /// 课状态，VALID-开始上课，INVALID-下课
        /// </summary>
        public string Status {
            get; 

            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime {
            get; 

            set;
        }

        /// <summary>
        /// 我的课程
        /// </summary>
        public Curriculum Curriculum {
            get; 

            set;
        }
    }
}
