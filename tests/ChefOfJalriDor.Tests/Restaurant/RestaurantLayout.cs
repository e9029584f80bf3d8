using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.AI;

namespace ChefOfJalriDor.Tests
{
    // 按预制体的样子把餐馆布局搭进缓存的关卡预制体资源：3 张桌子（各 2 把椅子）、每个菜系一名厨师和一名赶海人、
    // 一名服务员、一名点餐员，顾客/金币/经验预制体，以及各生成器读取的位置点。各部件用 Resources 的空白资源做成（资源对象，不收消息）。
    public static class RestaurantLayout
    {
        const int Tables = 3;

        public static void Build()
        {
            var restaurant = Resources.Load<SeafoodRestaurant>("Prefabs/RestaurantLevels/Restaurant_1");
            var root = restaurant.transform;

            for (int n = 1; n <= Tables; n++)
            {
                var table = Part<DiningTable>("Table" + n, root, new Vector3(3 * n - 6, 0, 2));
                table.number = n;
                for (int c = 0; c < 2; c++)
                {
                    var chair = Part<DiningChair>($"Table{n}Chair{c}", table.transform, table.transform.position + new Vector3(c - 0.5f, 0, 0));
                    chair.Position = (DiningChair.PositionType)c;
                    chair.destPoint.position = chair.transform.position + new Vector3(0, 0, -1);
                    chair.dishPoint.position = table.transform.position;
                    table.diningChairs.Add(chair);
                }
            }

            var seaCatchers = restaurant.GetComponent<SeaCatcherSpawmer>();
            var seafood = restaurant.GetComponent<SeafoodSpawmer>();
            for (int t = 0; t < 3; t++)
            {
                float x = 4 * t - 4;
                var chef = Part<Chef>("Chef" + t, root, new Vector3(x, 0, 6));
                chef.cookbookType = (CookbookType)t;
                chef.gameObject.AddComponent<BoxCollider>();
                chef.lockObjects.AddComponent<Animator>();
                chef.takeCookPoint.position = new Vector3(x, 0, 5);

                var catcher = Part<SeaCatcher>("SeaCatcher" + t, root, new Vector3(x, 0, 10));
                catcher.cookbookType = (CookbookType)t;
                catcher.gameObject.AddComponent<BoxCollider>();

                seaCatchers.droppingPoints[t].position = new Vector3(x, 0, 10);
                seaCatchers.fishingPoints[t].position = new Vector3(x, 0, 14);
                seafood.fishingStartPoints[t].position = new Vector3(x, 0, 14);
                seafood.fishingStartPoints_FX[t].position = new Vector3(x, 0, 14);
                seafood.dropingEndPoints[t].position = new Vector3(x, 0, 7);
            }

            var customers = restaurant.GetComponent<CustomerSpawmer>();
            customers.customerSpawmPoint.position = new Vector3(-9, 0, -6);
            customers.queueStartPoint.position = new Vector3(-7, 0, -3);
            customers.leavePoint.position = new Vector3(-9, 0, -8);
            customers.customerPrefab = Agent<Customer>("Customer").gameObject;

            var waiters = restaurant.GetComponent<WaiterSpawmer>();
            waiters.waiterPrefab = Agent<Waiter>("Waiter");
            waiters.waiterSpawmPoints.Add(Part<RectTransform>("WaiterPoint", root, new Vector3(0, 0, 4)));

            var receivers = restaurant.GetComponent<OrderReceiverSpawner>();
            receivers.orderReceiverPrefab = Agent<OrderReceiver>("OrderReceiver");
            receivers.spawnPoints.Add(Part<RectTransform>("OrderReceiverPoint", root, new Vector3(-6, 0, 0)));

            var drops = restaurant.GetComponent<DropEffectSpawner>();
            var coin = Resources.Load<GolddenCoin>("RestaurantLayout/GolddenCoin");
            coin.gameObject.AddComponent<Animator>();
            coin.gameObject.AddComponent<Rigidbody>();
            coin.gameObject.AddComponent<BoxCollider>();
            drops.golddenCoinPrefab = coin.gameObject;
            drops.expPrefab = Resources.Load<EffectExp>("RestaurantLayout/EffectExp").gameObject;
        }

        // 新游戏（带布局）；像赶海一轮之后那样学会一级菜谱、回到餐馆（菜系随之解锁），再把它设为在售
        public static MenuInfo OpenWithRecipeOnSale()
        {
            GameLaunch.NewGame(Build);
            var user = UserController.Instance;
            int id = user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned)[0].id;
            user.AddCookbookExp(user.GetCookbookById(id), 1);
            GameDirector.Instance.ToRestaurant();
            GameLaunch.RunUntil(() => GameDirector.Instance.stateMachine.GetCurrentStateId() == GameStateId.Restaurant
                && GameLaunch.Panel<ChefOfJalriDor.UI.UIMainMenuPanel>()?.viewState == DORLABEX.View.ViewScriptBase.State.Opened, 5f);
            user.SetCookbookOnsale(user.GetCookbookById(id));
            return user.GetCookbookById(id);
        }

        static T Part<T>(string name, Transform parent, Vector3 position) where T : Component
        {
            var part = Resources.Load<T>("RestaurantLayout/" + name);
            part.transform.SetParent(parent, false);
            part.transform.position = position;
            return part;
        }

        static T Agent<T>(string name) where T : Component
        {
            var prefab = Resources.Load<T>("RestaurantLayout/" + name);
            prefab.gameObject.AddComponent<NavMeshAgent>();
            return prefab;
        }
    }
}
