/*
 * Selects ascending or descending order, and Ascending is 0, the enum default.
 */
namespace LumosLIB.Tools {

    public enum ESortOrder {
            
        Ascending,
        Descending

    }

}
