namespace BelmeRa.Helper
{
    /// <summary>
    /// POCO based class that describes a fonctionnality of the application
    /// </summary>
    public class Fonctionnality
    {

        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public Fonctionnality()
        { 
        
        }
    }
}
