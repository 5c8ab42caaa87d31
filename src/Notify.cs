public class Notify
{
    // className: the name of the class that logs through this.
    public Notify(string className)
    {
    }
}
