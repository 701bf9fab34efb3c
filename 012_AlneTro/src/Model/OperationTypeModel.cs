namespace AlneTro.Model {
    public class OperationTypeModel {
        public int Id {
            get; 
            set; 
        }

        public string Name {
            get;

            set;
        }

        public string IconUrl {
            get; 

            set;
        }
    }
}
