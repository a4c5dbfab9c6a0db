namespace RALLENIX.DTO.Model.RALLENIX
{
    /// <summary>
    /// Body of the registration request.
    /// </summary>
    public class RegistrationModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Language { get; set; }
    }

    /// <summary>
    /// Body of the registration by e-mail request.
    /// </summary>
    public class EmailRegisterModel
    {
        public string Email { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Language { get; set; }
    }
}
