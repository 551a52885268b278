/*
 * Unity component that extends ApiControllerBase with one helper object per feature area, all
 * created together in Init.
 */
namespace AldeTra
{
    public class ApiController : ApiControllerBase{
        
        public UserAPI user;
        public AddonsAPI addon;
        public HomeAPI home;
        public PurchasesAPI purchases;
        public TrainingAPI training;
        public TournamentAPI tournament;
        public CommunityAPI community;
        public StatsAPI stats;
        public SponsorsAPI sponsors;
        public GoalkeeperAPI keepers;
        public FriendsAPI friends;

        /// <summary>
        /// Setup runs first so the shared Api has its host address before any helper is built; each
        /// helper gets only what it needs, such as this controller for making calls, the player
        /// controller, the player data, or the Facebook and add-on data from main.
        /// </summary>
        public void Init(PlayerController controller, PlayerModel playerData, MainController main) {
            Setup();
            user = new UserAPI(this, controller, main.facebook);
            addon = new AddonsAPI(this, controller, playerData, main.gameData.addons, main.gameData.addons_shoes, main.gameData.addons_equipment);
            home = new HomeAPI(this, controller);
            purchases = new PurchasesAPI(this, playerData);
            training = new TrainingAPI();
            tournament = new TournamentAPI(controller,playerData);
            community = new CommunityAPI();
            stats = new StatsAPI(this,controller);
            sponsors = new SponsorsAPI(controller);
            keepers = new GoalkeeperAPI(controller);
            friends = new FriendsAPI(this, controller);
        }
    }
}
