// Stand-in for Sfs2X.Entities.User: a user as the server announced it; IsItMe marks the logged-in client.
namespace Sfs2X.Entities
{
    public class User
    {
        public User(int id, string name, bool isItMe)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }

        public override string ToString() => string.Format("[User: {0}, Id: {1}, isItMe: {2}]", Name, Id, IsItMe);
    }
}
