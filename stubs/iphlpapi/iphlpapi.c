/*
 * Stand-in for iphlpapi.dll's SendARP, called by ServerAPIConnector's Utility.GetMacAddress:
 * it finds the MAC of an IPv4 address that one of this machine's interfaces holds, or that the
 * kernel's ARP table (/proc/net/arp) lists.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <sys/ioctl.h>
#include <sys/socket.h>

#define NO_ERROR 0
#define ERROR_BAD_NET_NAME 67
#define ERROR_INVALID_PARAMETER 87

static int local_mac(unsigned int dest, unsigned char *mac)
{
    struct ifaddrs *list, *ifa;
    int found = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (ifa = list; ifa != NULL && !found; ifa = ifa->ifa_next) {
        struct ifreq req;
        int fd;
        if (ifa->ifa_addr == NULL || ifa->ifa_addr->sa_family != AF_INET
            || ((struct sockaddr_in *)ifa->ifa_addr)->sin_addr.s_addr != dest)
            continue;
        fd = socket(AF_INET, SOCK_DGRAM, 0);
        if (fd < 0)
            continue;
        memset(&req, 0, sizeof(req));
        strncpy(req.ifr_name, ifa->ifa_name, IFNAMSIZ - 1);
        if (ioctl(fd, SIOCGIFHWADDR, &req) == 0) {
            memcpy(mac, req.ifr_hwaddr.sa_data, 6);
            found = 1;
        }
        close(fd);
    }
    freeifaddrs(list);
    return found;
}

static int arp_mac(unsigned int dest, unsigned char *mac)
{
    char line[256], ip[64], hw[64];
    unsigned int b[6];
    struct in_addr addr;
    int i, found = 0;
    FILE *fp = fopen("/proc/net/arp", "r");
    if (fp == NULL)
        return 0;
    while (!found && fgets(line, sizeof(line), fp) != NULL) {
        if (sscanf(line, "%63s %*s %*s %63s", ip, hw) != 2 || inet_aton(ip, &addr) == 0
            || addr.s_addr != dest)
            continue;
        if (sscanf(hw, "%x:%x:%x:%x:%x:%x", &b[0], &b[1], &b[2], &b[3], &b[4], &b[5]) == 6) {
            for (i = 0; i < 6; i++)
                mac[i] = (unsigned char)b[i];
            found = 1;
        }
    }
    fclose(fp);
    return found;
}

/* destIp is the address in network byte order, as Windows takes it; srcIp is not used. */
int SendARP(unsigned int destIp, unsigned int srcIp, unsigned char *macAddr, unsigned int *physicalAddrLen)
{
    (void)srcIp;
    if (macAddr == NULL || physicalAddrLen == NULL || *physicalAddrLen < 6)
        return ERROR_INVALID_PARAMETER;
    if (!local_mac(destIp, macAddr) && !arp_mac(destIp, macAddr))
        return ERROR_BAD_NET_NAME;
    *physicalAddrLen = 6;
    return NO_ERROR;
}
