/*
 * Serializable data: VibrationInfoMstd holds an array of VibrationInfo entries, and each entry
 * carries a file name.
 */
namespace SelroZa {
    [System.Serializable]
    public class VibrationInfoMstd : MstdBase {
        public VibrationInfo[] data;
        public VibrationInfoMstd() {
        }
    }
    [System.Serializable]
    public class VibrationInfo : InfoBase {
        public string file_name;
        public VibrationInfo() {
        }
    }
}
