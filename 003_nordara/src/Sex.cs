/*
 * NotSet is zero, the value every new or default field holds.
 */
namespace nordara {
    public enum Sex {

        

        NotSet,

        

        Men,

        

        Women,

    }

}
